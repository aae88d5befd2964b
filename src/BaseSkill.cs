/*
 * Empty MonoBehaviour base class that the sword, arrow, staff and skill components derive from.
 */
using UnityEngine;

public class BaseSkill : MonoBehaviour

{

}
