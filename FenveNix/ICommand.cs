/// <summary>
/// Declares a command with paired Execute and Undo operations.
/// </summary>
public interface ICommand {
    void Execute();
    void Undo();
}
