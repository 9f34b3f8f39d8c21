/*
 * Lists the column kinds a field can take; each FieldObject carries exactly one of them as its
 * type.
 */
namespace Build.Models
{
    public class Field
    {
        public enum TypeEnum
        {
            Primary,
            Integer,
            IntegerIndex,
            String,
            StringIndex,
            TinyInteger,
            Text,
            Storage,
            Decimal,
            Datetime,
            Array,
            Timestamps,
            SoftDelete
        }
    }
}
