namespace Build.OS.Windows
{
    /// <summary>
    /// Text to insert above the line that holds tagString.
    /// </summary>
    public class FileInsertContent
    {
        public string tagString { get; set; }
        public string insertContent { get; set; }
    }
}
