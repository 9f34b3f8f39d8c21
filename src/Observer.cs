/*
 * Generates a Laravel model observer class for one module and registers it in the project's
 * observer provider. Build runs the generator when a full build is requested or the module's build
 * flag is Yes. FullBuild then checks the flag again, so nothing is written unless that flag is
 * Yes. The observer always gets an empty created hook. A saving hook is added only when some field
 * is of Storage type, and its body is assembled from GetSavingString for each field.
 */
using Build.Models;
using Build.OS.Windows;
using System.Collections.Generic;

namespace Build.Laravel.Windows
{
    public static class Observer
    {
        public static void Build(ModuleCollection moduleCollection, bool fullBuild, string projectSrc)
        {
            if (fullBuild || moduleCollection.moduleObject.build == Module.BuildEnum.Yes)
            {
                FullBuild(moduleCollection, projectSrc);
            }
        }

        /// <summary>
        /// fullBuild
        /// </summary>
        /// <param name="moduleCollection"></param>
        /// <param name="projectSrc"></param>
        static void FullBuild(ModuleCollection moduleCollection, string projectSrc)
        {
            // One Storage field is enough to turn on the saving hook. A module with only plain
            // fields, such as strings and integers, leaves the flag false and gets no saving
            // method.
            bool needSaving = false;
            moduleCollection.fieldObjects.ForEach((fo) =>
            {
                if (fo.type == Field.TypeEnum.Storage)
                {
                    needSaving = true;
                }
            });

            // file ---------------------------------
            if (moduleCollection.moduleObject.build == Module.BuildEnum.Yes)
            {
                string observerContent = "<?php\r\n\r\nnamespace App\\Observers;\r\n\r\nuse App\\Models\\" + moduleCollection.moduleObject.name + ";\r\n" +
                    "\r\n// creating, created, updating, updated, saving,\r\n// saved,  deleting, deleted, restoring, restored\r\n" +
                    "\r\nclass " + moduleCollection.moduleObject.name + "Observer\r\n{\r\n" +
                    "    public function created(" + moduleCollection.moduleObject.name + " $" + Helper.MakeSmallHump(moduleCollection.moduleObject.name) + ")\r\n    {\r\n        \r\n    }\r\n\r\n";
                if (needSaving)
                {
                    observerContent += "\r\n" +
                        "    public function saving(" + moduleCollection.moduleObject.name + " $" + Helper.MakeSmallHump(moduleCollection.moduleObject.name) + ")\r\n    " +
                        "{\r\n" +
                        "        $original = $" + Helper.MakeSmallHump(moduleCollection.moduleObject.name) + "->getOriginal();\r\n\r\n        ";
                    // The hook stores getOriginal() before the field fragments run, so each
                    // Storage block can still reach the previously saved storage id after the
                    // attribute has changed.
                    moduleCollection.fieldObjects.ForEach((fo) =>
                    {
                        observerContent += GetSavingString(fo, Helper.MakeSmallHump(moduleCollection.moduleObject.name));
                    });
                    observerContent += "\r\n    }\r\n";
                }
                // Closes the generated class after the optional saving method.
                observerContent += "\r\n            }\r\n";

                FileHelper.CreateNewFile(projectSrc + @"\app\Observers\" + moduleCollection.moduleObject.name + "Observer.php", observerContent);

                //------------------------------------------
                string content = "\r\n        // " + moduleCollection.moduleObject.description + "\r\n        \\App\\Models\\" + moduleCollection.moduleObject.name + "::observe(\\App\\Observers\\" + moduleCollection.moduleObject.name + "Observer::class);\r\n";
                // Registration inserts an observe() call, preceded by the module description as a
                // PHP comment, at the observer marker in ObserverProvider.php. For a module named
                // Order the line is
                // \App\Models\Order::observe(\App\Observers\OrderObserver::class).
                var list = new List<FileInsertContent>();
                list.Add(new FileInsertContent { insertContent = content, tagString = "//<------ observer↑" });
                FileHelper.InsertContentToFile(projectSrc + @"\app\Providers\ObserverProvider.php", list);
            }
        }

        /// <summary>
        /// Returns the saving-hook fragment for one field. The caller passes in the model variable
        /// name so every fragment uses the same $variable that the saving method declares.
        /// </summary>
        static string GetSavingString(FieldObject fieldObject, string moduleNameSmallHump)
        {
            switch (fieldObject.type)
            {
                // The generated PHP acts only when the field's _id column changed in this save: it
                // first marks the new id with usedStorage, then deletes the old one.
                case Field.TypeEnum.Storage:
                    // The column is assumed to be name + "_id"; a missing original id (a new
                    // record) or 0 means "no previous storage", so nothing is deleted then.
                    return "\r\n" +
                        "        // 引用" + fieldObject.description + "\r\n" +
                        "        if ($" + moduleNameSmallHump + "->isDirty('" + fieldObject.name + "_id')) {\r\n" +
                        "            $" + moduleNameSmallHump + "->usedStorage('" + fieldObject.name + "_id');\r\n" +
                        "\r\n" +
                        "            if (($original['" + fieldObject.name + "_id'] ?? 0) != 0) {\r\n" +
                        "                $" + moduleNameSmallHump + "->deleteStorage($original['" + fieldObject.name + "_id']);\r\n" +
                        "            }\r\n" +
                        "        }\r\n";
                // Non-Storage fields add nothing, so the whole field list can be passed through
                // this method.
                default:
                    return "";
            }
        }
    }
}
