using System.Collections.Generic;

/// <summary>
/// Undo and redo history of the editor. Commands arrive already executed; undoing one moves it to the
/// redo list, and a new command clears what could be redone.
/// </summary>
public class CommandManager
{
    private static CommandManager _instance;
    public static CommandManager Instance => _instance ??= new CommandManager();

    private readonly Stack<ICommand> _executedCommands = new Stack<ICommand>();
    private readonly Stack<ICommand> _undoneCommands = new Stack<ICommand>();

    /// <summary>
    /// Records a command whose change has already been made; it is not executed again.
    /// </summary>
    public static void SavedExecutedCommand(ICommand command)
    {
        Instance._executedCommands.Push(command);
        Instance._undoneCommands.Clear();
    }

    public void UndoCommand()
    {
        if (_executedCommands.Count == 0)
        {
            return;
        }

        ICommand command = _executedCommands.Pop();
        command.Undo();
        _undoneCommands.Push(command);
    }

    public void RedoCommand()
    {
        if (_undoneCommands.Count == 0)
        {
            return;
        }

        ICommand command = _undoneCommands.Pop();
        command.Execute();
        _executedCommands.Push(command);
    }

    public void ClearCommands()
    {
        _executedCommands.Clear();
        _undoneCommands.Clear();
    }
}
