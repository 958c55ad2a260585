namespace ConnectorMetadata {
    
    
    /// <summary>
    /// Builds message text from a format and its arguments.
    /// </summary>
    public sealed class MessageFormatter {
        
        /// <summary>
        /// Fills the placeholders of a format with the given arguments.
        /// </summary>
        public static string Format(string format, object[] args) {
            // string.Format throws FormatException when a placeholder index exceeds the argument
            // count, and ArgumentNullException for a null format.
            return string.Format(format, args);
        }
    }
}
