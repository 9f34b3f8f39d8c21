/*
 * Groups one module with its fields and relations; both lists start empty, so callers can Add to
 * them at once.
 */
using System.Collections.Generic;

namespace Build.Models
{
    public class ModuleCollection
    {
        public ModuleObject moduleObject { get; set; }
        public List<FieldObject> fieldObjects { get; set; } = new List<FieldObject>();
        public List<RelationObject> relationObjects { get; set; } = new List<RelationObject>();
    }
}
