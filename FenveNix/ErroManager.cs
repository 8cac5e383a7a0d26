/*
 * Turns a flag, a title and user-facing text into an ErrorState, while writing the separate
 * LogError text to the error log.
 */
using UnityEngine;

public static class ErroManager
{

    public static ErrorState SendErrorInformation(bool state, string Title, string DisplayError, string LogError = "")
    {
        Debug.LogError(LogError);
        return new ErrorState()
        {
            state = state,
            Title = Title,
            errorMessage = DisplayError
        };
    }
}
