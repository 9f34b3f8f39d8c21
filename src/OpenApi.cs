/*
 * Appends one module's entries to the project's YAML API description, docs\project_api.yaml. Build
 * assembles four text blocks (tags, paths, reusable parameters and definitions) from the module's
 * fields and relations. It then hands all four to FileHelper.InsertContentToFile, each paired with
 * its marker comment in the YAML. The paths block joins five per-operation builders whose order
 * produces the right YAML nesting. The builders map field types through GetFieldType and fill
 * response examples through GetFieldExample; field types without a case of their own fall to each
 * switch's default branch.
 */
using Build.Models;
using Build.OS.Windows;
using System.Collections.Generic;

namespace Build.Laravel.Windows
{
    public static class OpenApi
    {
        public static void Build(ModuleCollection moduleCollection, string projectSrc)
        {
            // tags ---------------------------------
            string tagsString = "\r\n" +
                "  - name: " + moduleCollection.moduleObject.name + "\r\n" +
                "    description: " + moduleCollection.moduleObject.description;

            //paths -------------------------------
            string pathsString = GetPaths(moduleCollection);

            //parameters ------------------
            string parametersString = "";
            // Only TinyInteger fields get a reusable parameter. Its key joins the module name with
            // the MakeBigHump form of the field name, and the store and update builders refer to
            // it through #/parameters/ with that same joined name.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.TinyInteger:
                        // The description lists two fixed codes, 1 and 9, each with a label. The
                        // Enum definition built further down lists the same two codes.
                        parametersString += "\r\n" +
                            "  " + moduleCollection.moduleObject.name + Helper.MakeBigHump(fo.name) + ":\r\n" +
                            "    name: " + fo.name + "\r\n" +
                            "    in: formData\r\n" +
                            "    type: integer\r\n" +
                            "    description: |\r\n" +
                            "      " + moduleCollection.moduleObject.description + fo.description + "\r\n" +
                            "      - 1: 正常\r\n" +
                            "      - 9: 取消";
                        break;
                    default:
                        break;
                }
            });

            //definitions -------------------
            string definitionsString = "\r\n" +
                "  " + moduleCollection.moduleObject.name + ":\r\n" +
                "    description: " + moduleCollection.moduleObject.description + "\r\n" +
                "    type: object\r\n" +
                "    properties:";
            // Each relation becomes a property that references the related module's definition by
            // name. GetRelationName decides whether the property name is singular or plural.
            moduleCollection.relationObjects.ForEach(ro =>
            {
                definitionsString += "\r\n" +
                    "      " + GetRelationName(ro.type, ro.aimModuleObject.name) + ":\r\n" +
                    "        $ref: \"#/definitions/" + ro.aimModuleObject.name + "\"";
            });
            // A Storage field exposes both the field itself and a companion _format string. One
            // Timestamps field expands to the two properties created_at and updated_at. SoftDelete
            // fields are left out of the schema entirely.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Storage:
                        // GetFieldType(Storage) yields string here.
                        definitionsString += "\r\n" +
                            "      " + fo.name + ":\r\n" +
                            "        description: " + fo.description + "\r\n" +
                            "        type: " + GetFieldType(fo.type) + "\r\n" +
                            "      " + fo.name + "_format:\r\n" +
                            "        description: " + fo.description + " 格式\r\n" +
                            "        type: string\r\n";
                        break;
                    case Field.TypeEnum.Timestamps:
                        definitionsString += "\r\n" +
                            "      created_at:\r\n" +
                            "        description: 创建日期\r\n" +
                            "        type: string\r\n" +
                            "      updated_at:\r\n" +
                            "        description: 更新日期\r\n" +
                            "        type: string";
                        break;
                    case Field.TypeEnum.TinyInteger:
                        // A TinyInteger property only references a separate Enum definition, whose
                        // name must match the key the next loop writes.
                        definitionsString += "\r\n" +
                            "      " + fo.name + ":\r\n" +
                            "        $ref: \"#/definitions/" + moduleCollection.moduleObject.name + Helper.MakeBigHump(fo.name) + "Enum\"";
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        definitionsString += "\r\n" +
                            "      " + fo.name + ":\r\n" +
                            "        description: " + fo.description + "\r\n" +
                            "        type: " + GetFieldType(fo.type);
                        break;
                }
            });
            // Enum definitions sit at the top definitions level (two-space indent), after the
            // module's own properties list. That is why they are written in a second pass rather
            // than inside the first loop.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.TinyInteger:
                        definitionsString += "\r\n" +
                            "  " + moduleCollection.moduleObject.name + Helper.MakeBigHump(fo.name) + "Enum:\r\n" +
                            "    description: |\r\n" +
                            "      " + moduleCollection.moduleObject.description + fo.description + "\r\n" +
                            "      - 1: 正常\r\n" +
                            "      - 9: 关闭\r\n" +
                            "    type: integer";
                        break;
                    default:
                        break;
                }
            });

            // insert content----
            var list = new List<FileInsertContent> { };
            // Each block goes to the place marked by its tag in project_api.yaml. The parameters
            // block is an empty string for a module without TinyInteger fields and is passed along
            // all the same.
            list.Add(new FileInsertContent { tagString = "#<------ tags↑", insertContent = tagsString });
            list.Add(new FileInsertContent { tagString = "#<------ paths↑", insertContent = pathsString });
            list.Add(new FileInsertContent { tagString = "#<------ parameters↑", insertContent = parametersString });
            list.Add(new FileInsertContent { tagString = "#<------ definitions↑", insertContent = definitionsString });
            FileHelper.InsertContentToFile(projectSrc + @"\docs\project_api.yaml", list);
        }

        /// <summary>
        /// The order is required by the YAML nesting. The index builder opens the collection path
        /// key and store adds post under it. Show then opens the /{id} key, and update and destroy
        /// add put and delete beneath it. Reordering the calls would attach operations to the wrong
        /// path.
        /// </summary>
        static string GetPaths(ModuleCollection moduleCollection)
        {
            return GetPathsIndex(moduleCollection) + GetPathsStore(moduleCollection) + GetPathsShow(moduleCollection) + GetPathsUpdate(moduleCollection) + GetPathsDestroy(moduleCollection);
        }

        /// <summary>
        /// Builds the list (GET) operation on the collection path. Its response schema holds a data
        /// array of the module definition plus the shared Links and Meta definitions.
        /// </summary>
        static string GetPathsIndex(ModuleCollection moduleCollection)
        {
            // The path is the snake_case module name; for example, "UserAddress" gives
            // "/user_address".
            string pathsIndexString = "\r\n" +
                "  /" + Helper.MakeSnakelike(moduleCollection.moduleObject.name) + ":\r\n" +
                "    get:\r\n" +
                "      tags:\r\n" +
                "        - " + moduleCollection.moduleObject.name + "\r\n" +
                "      summary: 获取" + moduleCollection.moduleObject.description + "列表\r\n" +
                "      description: 获取" + moduleCollection.moduleObject.description + "列表\r\n" +
                "      parameters:\r\n" +
                "        - $ref: '#/parameters/Accept'\r\n" +
                "        - $ref: '#/parameters/Authorization'\r\n" +
                "      responses:\r\n" +
                "        200:\r\n" +
                "          description: 请求成功后返回的信息\r\n" +
                "          schema:\r\n" +
                "            type: object\r\n" +
                "            properties:\r\n" +
                "              data:\r\n" +
                "                type: array\r\n" +
                "                items:\r\n" +
                "                  $ref: \"#/definitions/" + moduleCollection.moduleObject.name + "\"\r\n" +
                "              links:\r\n" +
                "                $ref: \"#/definitions/Links\"\r\n" +
                "              meta:\r\n" +
                "                $ref: \"#/definitions/Meta\"\r\n" +
                "            example:\r\n" +
                "              data:";
            // The Primary field's "- " marker opens the example array item. The other fields are
            // indented two spaces deeper and become keys of that item, so the example forms one
            // object only when the Primary field comes before the other fields in fieldObjects.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Storage:
                        // A Storage example is a fixed URL prefix followed by a random number,
                        // with png as its format.
                        pathsIndexString += "\r\n" +
                            "                  " + fo.name + ": http://hangzhou.oss.aliyun.com/" + Helper.RandomNumber() + "\r\n" +
                            "                  " + fo.name + "_format: png";
                        break;
                    case Field.TypeEnum.Timestamps:
                        pathsIndexString += "\r\n" +
                            "                  created_at: " + GetFieldExample(fo.type) + "\r\n" +
                            "                  updated_at: " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.Primary:
                        pathsIndexString += "\r\n" +
                            "                - " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        pathsIndexString += "\r\n" +
                            "                  " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                }
            });
            return pathsIndexString;
        }

        /// <summary>
        /// Builds the create (POST) operation. It starts at operation indent with no path key of
        /// its own, so its output has to follow GetPathsIndex directly.
        /// </summary>
        static string GetPathsStore(ModuleCollection moduleCollection)
        {
            string pathsStoreString = "\r\n" +
                "    post:\r\n" +
                "      tags:\r\n" +
                "        - " + moduleCollection.moduleObject.name + "\r\n" +
                "      summary: 创建" + moduleCollection.moduleObject.description + "\r\n" +
                "      description: 创建" + moduleCollection.moduleObject.description + "\r\n" +
                "      parameters:\r\n" +
                "        - $ref: '#/parameters/Accept'\r\n" +
                "        - $ref: '#/parameters/Authorization'";
            // Form parameters leave out Primary, Timestamps and SoftDelete fields. A Storage field
            // is sent as an integer _id plus a string _format. A TinyInteger field reuses the
            // shared parameter built in Build.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Storage:
                        pathsStoreString += "\r\n" +
                            "        - name: " + fo.name + "_id\r\n" +
                            "          in: formData\r\n" +
                            "          type: integer\r\n" +
                            "          description: " + fo.description + "\r\n" +
                            "        - name: " + fo.name + "_format\r\n" +
                            "          in: formData\r\n" +
                            "          type: string\r\n" +
                            "          description: " + fo.description + " 格式";
                        break;
                    case Field.TypeEnum.TinyInteger:
                        pathsStoreString += "\r\n" +
                            "        - $ref: \"#/parameters/" + moduleCollection.moduleObject.name + Helper.MakeBigHump(fo.name) + "\"";
                        break;
                    case Field.TypeEnum.Primary:
                    case Field.TypeEnum.Timestamps:
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        pathsStoreString += "\r\n" +
                            "        - name: " + fo.name + "\r\n" +
                            "          in: formData\r\n" +
                            "          type: " + GetFieldType(fo.type) + "\r\n" +
                            "          description: " + fo.description;
                        break;
                }
            });
            pathsStoreString += "\r\n" +
                "      responses:\r\n" +
                "        200:\r\n" +
                "          description: 请求成功后返回的信息\r\n" +
                "          schema:\r\n" +
                "            type: object\r\n" +
                "            properties:\r\n" +
                "              data:\r\n" +
                "                $ref: \"#/definitions/" + moduleCollection.moduleObject.name + "\"\r\n" +
                "            example:";
            // The example follows the list example's rules, except that the Primary field is a
            // plain key, because data is a single object here.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Storage:
                        pathsStoreString += "\r\n" +
                            "              " + fo.name + ": http://hangzhou.oss.aliyun.com/" + Helper.RandomNumber() + "\r\n" +
                            "              " + fo.name + "_format: png";
                        break;
                    case Field.TypeEnum.Timestamps:
                        pathsStoreString += "\r\n" +
                            "              created_at: " + GetFieldExample(fo.type) + "\r\n" +
                            "              updated_at: " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.Primary:
                        pathsStoreString += "\r\n" +
                            "              " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        pathsStoreString += "\r\n" +
                            "              " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                }
            });
            return pathsStoreString;
        }

        /// <summary>
        /// Opens the "/{id}" path key with its id path parameter, which the put and delete
        /// blocks then extend and share.
        /// </summary>
        static string GetPathsShow(ModuleCollection moduleCollection)
        {
            string pathsShowString = "\r\n" +
                "  /" + Helper.MakeSnakelike(moduleCollection.moduleObject.name) + "/{id}:\r\n" +
                "    parameters:\r\n" +
                "      - name: id\r\n" +
                "        in: path\r\n" +
                "        required: true\r\n" +
                "        type: integer\r\n" +
                "    get:\r\n" +
                "      tags:\r\n" +
               "        - " + moduleCollection.moduleObject.name + "\r\n" +
                "      summary: 获取" + moduleCollection.moduleObject.description + "数据\r\n" +
                "      description: 获取" + moduleCollection.moduleObject.description + "数据\r\n" +
                "      parameters:\r\n" +
                "        - $ref: '#/parameters/Accept'\r\n" +
                "        - $ref: '#/parameters/Authorization'\r\n" +
                "      responses:\r\n" +
                "        200:\r\n" +
                "          description: 请求成功后返回的信息\r\n" +
                "          schema:\r\n" +
                "            type: object\r\n" +
                "            properties:\r\n" +
                "              data:\r\n" +
                "                $ref: \"#/definitions/" + moduleCollection.moduleObject.name + "\"\r\n" +
                "            example:";
            // Example values come from Helper's random generators, so regenerating the document
            // gives different sample numbers, strings and dates on every run.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Storage:
                        pathsShowString += "\r\n" +
                            "              " + fo.name + ": http://hangzhou.oss.aliyun.com/" + Helper.RandomNumber() + "\r\n" +
                            "              " + fo.name + "_format: png";
                        break;
                    case Field.TypeEnum.Timestamps:
                        pathsShowString += "\r\n" +
                            "              created_at: " + GetFieldExample(fo.type) + "\r\n" +
                            "              updated_at: " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.Primary:
                        pathsShowString += "\r\n" +
                            "              " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        pathsShowString += "\r\n" +
                            "              " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                }
            });
            return pathsShowString;
        }

        static string GetPathsUpdate(ModuleCollection moduleCollection)
        {
            // The PUT block uses the same parameter and example rules as POST.
            string pathsUpdateString = "\r\n" +
                "    put:\r\n" +
                "      tags:\r\n" +
                "        - " + moduleCollection.moduleObject.name + "\r\n" +
                "      summary: 修改" + moduleCollection.moduleObject.description + "\r\n" +
                "      description: 修改" + moduleCollection.moduleObject.description + "\r\n" +
                "      parameters:\r\n" +
                "        - $ref: '#/parameters/Accept'\r\n" +
                "        - $ref: '#/parameters/Authorization'";
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Storage:
                        pathsUpdateString += "\r\n" +
                            "        - name: " + fo.name + "_id\r\n" +
                            "          in: formData\r\n" +
                            "          type: integer\r\n" +
                            "          description: " + fo.description + "\r\n" +
                            "        - name: " + fo.name + "_format\r\n" +
                            "          in: formData\r\n" +
                            "          type: string\r\n" +
                            "          description: " + fo.description + " 格式";
                        break;
                    case Field.TypeEnum.TinyInteger:
                        pathsUpdateString += "\r\n" +
                            "        - $ref: \"#/parameters/" + moduleCollection.moduleObject.name + Helper.MakeBigHump(fo.name) + "\"";
                        break;
                    case Field.TypeEnum.Primary:
                    case Field.TypeEnum.Timestamps:
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        pathsUpdateString += "\r\n" +
                            "        - name: " + fo.name + "\r\n" +
                            "          in: formData\r\n" +
                            "          type: " + GetFieldType(fo.type) + "\r\n" +
                            "          description: " + fo.description;
                        break;
                }
            });
            pathsUpdateString += "\r\n" +
                "      responses:\r\n" +
                "        200:\r\n" +
                "          description: 请求成功后返回的信息\r\n" +
                "          schema:\r\n" +
                "            type: object\r\n" +
                "            properties:\r\n" +
                "              data:\r\n" +
                "                $ref: \"#/definitions/" + moduleCollection.moduleObject.name + "\"\r\n" +
                "            example:";
            // The update example has the same single-object layout as the store and show examples.
            moduleCollection.fieldObjects.ForEach(fo =>
            {
                switch (fo.type)
                {
                    case Field.TypeEnum.Storage:
                        pathsUpdateString += "\r\n" +
                            "              " + fo.name + ": http://hangzhou.oss.aliyun.com/" + Helper.RandomNumber() + "\r\n" +
                            "              " + fo.name + "_format: png";
                        break;
                    case Field.TypeEnum.Timestamps:
                        pathsUpdateString += "\r\n" +
                            "              created_at: " + GetFieldExample(fo.type) + "\r\n" +
                            "              updated_at: " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.Primary:
                        pathsUpdateString += "\r\n" +
                            "              " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                    case Field.TypeEnum.SoftDelete:
                        break;
                    default:
                        pathsUpdateString += "\r\n" +
                            "              " + fo.name + ": " + GetFieldExample(fo.type);
                        break;
                }
            });
            return pathsUpdateString;
        }

        /// <summary>
        /// The delete operation has no per-field content. Its response is a fixed res and mes pair
        /// that references shared Res and Mes definitions, with example values 0 and 1.
        /// </summary>
        static string GetPathsDestroy(ModuleCollection moduleCollection)
        {
            return "\r\n" +
                "    delete:\r\n" +
                "      tags:\r\n" +
                "        - " + moduleCollection.moduleObject.name + "\r\n" +
                "      summary: 删除" + moduleCollection.moduleObject.description + "\r\n" +
                "      description: 删除" + moduleCollection.moduleObject.description + "\r\n" +
                "      parameters:\r\n" +
                "        - $ref: '#/parameters/Accept'\r\n" +
                "        - $ref: '#/parameters/Authorization'\r\n" +
                "      responses:\r\n" +
                "        200:\r\n" +
                "          description: 请求成功后返回的信息\r\n" +
                "          schema:\r\n" +
                "            type: object\r\n" +
                "            properties:\r\n" +
                "              res:\r\n" +
                "                $ref: \"#/definitions/Res\"\r\n" +
                "              mes:\r\n" +
                "                $ref: \"#/definitions/Mes\"\r\n" +
                "            example:\r\n" +
                "              res: 0\r\n" +
                "              mes: 1";
        }

        /// <summary>
        /// Returns the text written after a key in a response example. Numeric kinds use
        /// Helper.RandomNumber. Text kinds use a random string whose length depends on the type: 16
        /// for String, 5 for StringIndex, 36 for Text. TinyInteger is always code 1. Date kinds are
        /// a random date with month and day unpadded and time in two-digit fields. Array and
        /// unlisted types, such as Storage, give "-".
        /// </summary>
        static string GetFieldExample(Field.TypeEnum typeEnum)
        {
            switch (typeEnum)
            {
                case Field.TypeEnum.Integer:
                    return Helper.RandomNumber().ToString();
                case Field.TypeEnum.IntegerIndex:
                    return Helper.RandomNumber().ToString();
                case Field.TypeEnum.String:
                    return Helper.RandomString(16);
                case Field.TypeEnum.StringIndex:
                    return Helper.RandomString(5);
                case Field.TypeEnum.TinyInteger:
                    return "1";
                case Field.TypeEnum.Text:
                    return Helper.RandomString(36);
                case Field.TypeEnum.Decimal:
                    return Helper.RandomNumber().ToString();
                case Field.TypeEnum.Datetime:
                    return Helper.RandomDate().ToString("yyyy-M-d HH:mm:ss");
                case Field.TypeEnum.Array:
                    return "-";
                case Field.TypeEnum.Primary:
                    return Helper.RandomNumber().ToString();
                case Field.TypeEnum.Timestamps:
                    return Helper.RandomDate().ToString("yyyy-M-d HH:mm:ss");
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Maps a field type to the schema type name: Decimal becomes number, Array becomes array,
        /// integer kinds become integer, and text, storage and date kinds become string. Unlisted
        /// types, such as SoftDelete, give "-", and both callers filter SoftDelete out before
        /// asking.
        /// </summary>
        static string GetFieldType(Field.TypeEnum typeEnum)
        {
            switch (typeEnum)
            {
                case Field.TypeEnum.Integer:
                    return "integer";
                case Field.TypeEnum.IntegerIndex:
                    return "integer";
                case Field.TypeEnum.String:
                    return "string";
                case Field.TypeEnum.StringIndex:
                    return "string";
                case Field.TypeEnum.TinyInteger:
                    return "integer";
                case Field.TypeEnum.Text:
                    return "string";
                case Field.TypeEnum.Storage:
                    return "string";
                case Field.TypeEnum.Decimal:
                    return "number";
                case Field.TypeEnum.Datetime:
                    return "string";
                case Field.TypeEnum.Array:
                    return "array";
                case Field.TypeEnum.Primary:
                    return "integer";
                case Field.TypeEnum.Timestamps:
                    return "string";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// BelongsTo, HasOne and HasOneThrough each point at one record, so they keep the singular
        /// snake-case name. Every other relation type is passed through MakePlural after the
        /// snake-case step.
        /// </summary>
        static string GetRelationName(Relation.TypeEnum typeEnum, string name)
        {
            switch (typeEnum)
            {
                case Relation.TypeEnum.BelongsTo:
                    return Helper.MakeSnakelike(name);
                case Relation.TypeEnum.HasOne:
                    return Helper.MakeSnakelike(name);
                case Relation.TypeEnum.HasOneThrough:
                    return Helper.MakeSnakelike(name);
                default:
                    return Helper.MakePlural(Helper.MakeSnakelike(name));
            }
        }
    }
}
