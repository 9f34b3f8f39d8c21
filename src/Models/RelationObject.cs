/*
 * Links a module to a target module by relation kind.
 */
namespace Build.Models
{
    public class RelationObject
    {
        public Relation.TypeEnum type { get; set; }
        public ModuleObject aimModuleObject { get; set; }
    }
}
