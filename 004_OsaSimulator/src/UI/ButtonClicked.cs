namespace OsaSimulator.UI
{
    // --------------------------------------------------------
    /// <summary>
    /// Button clicked values to be set by TaskButotns object.
    /// </summary>
    internal enum ButtonClicked
    {
        /// <summary>
        /// Value that indicates no button is valid.
        /// </summary>
        Disabled = -1,
        /// <summary>
        /// Value that indicates no button has been clicked.
        /// </summary>
        None = 0,
        /// <summary>
        /// Value that indicates the continue button has been clicked.
        /// </summary>
        Continue,
        /// <summary>
        /// Value that indicates the step in button has been clicked.
        /// </summary>
        StepIn,
        /// <summary>
        /// Value that indicates the next button has been clicked.
        /// </summary>
        Next,
        /// <summary>
        /// Value that indicates the step out button has been clicked.
        /// </summary>
        StepOut,
        /// <summary>
        /// Value that indicates any button has been clicked.
        /// </summary>
        Buttons
    };
}
// --------------------------------------------------------
