/*
 * Builds an in-memory description of an Article module, with six typed fields and a BelongsTo link
 * to a User module flagged No, and hands it to four jobs that write into the Laravel project
 * folder named by the first argument. Policy gets only the module object, Request also gets a
 * Setting, and OpenApi takes no flag.
 */
using Build.Laravel.Windows;
using Build.Models;

namespace Build.Example
{
    /// <summary>
    /// Writes an Article module into the Laravel project folder given as the one argument.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // With no argument, args[0] throws IndexOutOfRangeException before any file is
            // written.
            string projectSrc = args[0];
            var moduleCollection = new ModuleCollection
            {
                moduleObject = new ModuleObject { name = "Article", description = "文章", build = Module.BuildEnum.Yes }
            };
            moduleCollection.fieldObjects.Add(new FieldObject { name = "id", description = "ID", type = Field.TypeEnum.Primary });
            moduleCollection.fieldObjects.Add(new FieldObject { name = "title", description = "标题", type = Field.TypeEnum.String });
            moduleCollection.fieldObjects.Add(new FieldObject { name = "status", description = "状态", type = Field.TypeEnum.TinyInteger });
            moduleCollection.fieldObjects.Add(new FieldObject { name = "cover", description = "封面", type = Field.TypeEnum.Storage });
            moduleCollection.fieldObjects.Add(new FieldObject { name = "timestamps", description = "时间", type = Field.TypeEnum.Timestamps });
            moduleCollection.fieldObjects.Add(new FieldObject { name = "deleted_at", description = "删除时间", type = Field.TypeEnum.SoftDelete });
            // The link's target is marked BuildEnum.No, so only Article itself is flagged for
            // generation.
            moduleCollection.relationObjects.Add(new RelationObject
            {
                type = Relation.TypeEnum.BelongsTo,
                aimModuleObject = new ModuleObject { name = "User", description = "用户", build = Module.BuildEnum.No }
            });

            Policy.Build(moduleCollection.moduleObject, false, projectSrc);
            Request.Build(moduleCollection, new Setting(), false, projectSrc);
            Observer.Build(moduleCollection, false, projectSrc);
            OpenApi.Build(moduleCollection, projectSrc);
        }
    }
}
