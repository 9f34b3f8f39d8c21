/*
 * Names and labels a module and carries its build flag.
 */
namespace Build.Models
{
    public class ModuleObject
    {
        public string name { get; set; }
        public string description { get; set; }
        public Module.BuildEnum build { get; set; }
    }
}
