/*
 * Lists the kinds of link one module can have.
 */
namespace Build.Models
{
    public class Relation
    {
        public enum TypeEnum
        {
            BelongsTo,
            HasOne,
            HasOneThrough,
            HasMany,
            BelongsToMany
        }
    }
}
