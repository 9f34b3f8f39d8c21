/*
 * Generates a Laravel form request class for one module, holding validation rules and attribute
 * labels, and writes it to app\Http\Requests\Api as the module name plus Request.php. Build calls
 * FullBuild directly on a full build. Otherwise IncrementBuild regenerates the file only for
 * modules whose build flag is Yes. The generated rules method switches on the route's action
 * method. Store gets a rule for each relation and field, show checks that the id exists in the
 * module's table, and every other action gets no rules. Marker comments are left after the
 * generated relation, field and attribute groups.
 */
using Build.Models;
using Build.OS.Windows;

namespace Build.Laravel.Windows
{
    public static class Request
    {
        public static void Build(ModuleCollection moduleCollection, Setting setting, bool fullBuild, string projectSrc)
        {
            if (fullBuild)
            {
                FullBuild(moduleCollection, projectSrc);
            }
            else
            {
                IncrementBuild(moduleCollection, projectSrc);
            }
        }

        static void FullBuild(ModuleCollection moduleCollection, string projectSrc)
        {
            string requestContent = "<?php\r\n\r\nnamespace App\\Http\\Requests\\Api;\r\n\r\nuse App\\Models\\" + moduleCollection.moduleObject.name + ";\r\nuse Illuminate\\Validation\\Rule;\r\n\r\nclass " + moduleCollection.moduleObject.name + "Request extends FormRequest\r\n{\r\n" +
                "    public function rules(): array\r\n" +
                "    {\r\n\r\n" +
                "        // required\r\n" +
                "        switch (request()->route()->getActionMethod()) {\r\n" +
                "            case 'store':\r\n" +
                "                return [";
            // Each relation adds a required integer key named after the snake-case target module
            // plus _id. It is checked by a rule class whose name joins Check, the target name,
            // IdTo and this module's name, for example CheckUserIdToOrder for target User and
            // module Order.
            moduleCollection.relationObjects.ForEach(ro =>
            {
                requestContent += "\r\n" +
                    "                    '" + Helper.MakeSnakelike(ro.aimModuleObject.name) + "_id' => ['required', 'integer', new Check" + ro.aimModuleObject.name + "IdTo" + moduleCollection.moduleObject.name + "],";
            });
            requestContent += "\r\n" +
                "                    //<------ relations↑";
            // One Timestamps field adds rules for both created_at and updated_at. A Storage field
            // is validated as an optional _id that must exist as an id in the resource_storages
            // table. Primary and SoftDelete fields get no rule.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Timestamps:
                        requestContent += "\r\n" +
                            "                    'created_at' => 'sometimes|nullable|date',\r\n" +
                            "                    'updated_at' => 'sometimes|nullable|date',";
                        break;
                    case Field.TypeEnum.Storage:
                        requestContent += "\r\n" +
                            "                    '" + fo.name + "_id' => 'sometimes|nullable|integer|exists:resource_storages,id',\r\n";
                        break;
                    case Field.TypeEnum.Primary:
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        requestContent += "\r\n" +
                            "                    '" + fo.name + "' => " + GetStoreFieldRule(fo.type, moduleCollection.moduleObject, fo) + ",";
                        break;
                }
            });
            // The show rule checks the id against a table named by the pluralised snake-case
            // module name, built with MakePlural after MakeSnakelike.
            requestContent += "\r\n" +
                "                    //<------ fields↑\r\n" +
                "                ];\r\n" +
                "            case 'show':\r\n" +
                "                return [\r\n" +
                "                    'id' => 'required|integer|exists:" + Helper.MakePlural(Helper.MakeSnakelike(moduleCollection.moduleObject.name)) + ",id',\r\n" +
                "                ];\r\n" +
                "            default:\r\n" +
                "                return [];\r\n" +
                "        }\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    public function messages(): array\r\n" +
                "    {\r\n" +
                "        return [\r\n" +
                "            'example.demo' => '自定义返回信息示例',\r\n" +
                "        ];\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    public function attributes(): array\r\n" +
                "    {\r\n" +
                "        return [";
            moduleCollection.relationObjects.ForEach(ro =>
            {
                requestContent += "\r\n" +
                    "            '" + Helper.MakeSnakelike(ro.aimModuleObject.name) + "_id' => '" + ro.aimModuleObject.description + " ID',";
            });
            // Storage labels take the _id suffix so they match the key the store rule uses. Every
            // other field is labelled under its plain name, including Primary, Timestamps and
            // SoftDelete fields, which have no rule.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                requestContent += "\r\n" +
                    "            '" + fo.name + (fo.type == Field.TypeEnum.Storage ? "_id" : "") + "' => '" + fo.description + "',";
            });
            requestContent += "\r\n            //<------ attributes↑\r\n        ];\r\n    }\r\n}\r\n";

            //base ---------------------------------
            FileHelper.CreateNewFile(projectSrc + @"\app\Http\Requests\Api\" + moduleCollection.moduleObject.name + "Request.php", requestContent);
        }

        /// <summary>
        /// Used for incremental runs. A module without the Yes flag keeps its existing request
        /// file.
        /// </summary>
        static void IncrementBuild(ModuleCollection moduleCollection, string projectSrc)
        {
            if (moduleCollection.moduleObject.build == Module.BuildEnum.Yes)
            {
                FullBuild(moduleCollection, projectSrc);
            }
        }

        /// <summary>
        /// Returns a PHP expression, quotes or brackets included, that is pasted after =&gt;. Most
        /// types give a pipe-separated rule string. TinyInteger gives an array whose Rule::in lists
        /// the model's two code constants; for field status on model Order those are
        /// Order::STATUS_CODE_NORMAL and Order::STATUS_CODE_CLOSE. Unlisted types give an empty
        /// string literal.
        /// </summary>
        static string GetStoreFieldRule(Field.TypeEnum typeEnum, ModuleObject moduleObject, FieldObject fieldObject)
        {
            switch (typeEnum)
            {
                case Field.TypeEnum.Integer:
                    return "'sometimes|nullable|integer'";
                case Field.TypeEnum.IntegerIndex:
                    return "'sometimes|nullable|integer'";
                case Field.TypeEnum.String:
                    return "'sometimes|nullable|string'";
                case Field.TypeEnum.StringIndex:
                    return "'sometimes|nullable|string'";
                case Field.TypeEnum.TinyInteger:
                    return "['sometimes', 'nullable', 'integer', Rule::in(" + moduleObject.name + "::" + fieldObject.name.ToUpper() + "_CODE_NORMAL, " + moduleObject.name + "::" + fieldObject.name.ToUpper() + "_CODE_CLOSE, )]";
                case Field.TypeEnum.Text:
                    return "'sometimes|nullable|string'";
                case Field.TypeEnum.Decimal:
                    return "'sometimes|nullable|numeric'";
                case Field.TypeEnum.Datetime:
                    return "'sometimes|nullable|date'";
                case Field.TypeEnum.Array:
                    return "'sometimes|nullable|array'";
                case Field.TypeEnum.Timestamps:
                    return "'sometimes|nullable|date'";
                default:
                    return "''";
            }
        }
    }
}
