/*
 * Yes/No flag on a module; tests show No writes nothing.
 */
namespace Build.Models
{
    public class Module
    {
        public enum BuildEnum
        {
            No,
            Yes
        }
    }
}
