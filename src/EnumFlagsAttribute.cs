/*
 * Declares an empty PropertyAttribute marker with no members of its own.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
}
