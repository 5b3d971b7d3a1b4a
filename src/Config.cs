/// <summary>
/// Has no members or state, and nothing in the shown code reads or writes it.
/// </summary>
public class Config {
}
