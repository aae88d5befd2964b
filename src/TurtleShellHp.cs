/// <summary>
/// The HP of one piece of a monster that splits (turtle shell, fungi, shadow), shared by reference
/// between the piece and MonsterSystem.TurtleShellHp, whose sums decide the boss bar and the win.
/// </summary>
public class TurtleShellHp
{
    /// <summary>
    /// The piece's full HP.
    /// </summary>
    public int Hp;

    /// <summary>
    /// The piece's HP left.
    /// </summary>
    public int CurrentHp;
}
