namespace LANMERIA.InputHandler
{
    /// <summary>
    /// Defines possible states of a touch event in the game.
    /// </summary>
    public enum TALDERENTouchPhase
    {
        /// <summary>
        /// No touch is currently detected.
        /// </summary>
        NONE,

        /// <summary>
        /// Indicates that a new touch has just begun on the screen.
        /// </summary>
        BEGAN,

        /// <summary>
        /// The touch has moved along the screen since the last frame.
        /// </summary>
        MOVED,

        /// <summary>
        /// The touch has ended – the finger was lifted from the screen.
        /// </summary>
        ENDED,

        /// <summary>
        /// The touch was canceled, usually by the system (e.g., gesture conflict or interruption).
        /// </summary>
        CANCELED,

        /// <summary>
        /// The touch is still active but has not moved since the last update.
        /// </summary>
        STATIONARY
    }
}
