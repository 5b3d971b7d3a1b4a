/// <summary>
/// Has no members or state, and nothing reads or writes it.
/// </summary>
public class Config {
}
