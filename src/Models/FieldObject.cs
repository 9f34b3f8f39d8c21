/*
 * Describes one module field by its name, label and kind.
 */
namespace Build.Models
{
    public class FieldObject
    {
        public string name { get; set; }
        public string description { get; set; }
        public Field.TypeEnum type { get; set; }
    }
}
