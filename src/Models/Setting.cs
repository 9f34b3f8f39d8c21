namespace Build.Models
{
    /// <summary>
    /// Project settings handed to Request.Build; no member is read yet.
    /// </summary>
    public class Setting
    {
    }
}
