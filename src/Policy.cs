/*
 * Generates a Laravel authorization policy class for one module and writes it to app\Policies as
 * the module name plus Policy.php. Build runs the generator when a full build is requested or the
 * module's build flag is Yes. FullBuild has no further condition, so a full build writes the file
 * for every module it is given. The generated class extends a base Policy class and defines seven
 * ability methods: viewAny, view, create, update, delete, restore and forceDelete. Each returns
 * true, so every action is allowed until the methods are edited by hand.
 */
using Build.Models;
using Build.OS.Windows;

namespace Build.Laravel.Windows
{
    public static class Policy
    {
        public static void Build(ModuleObject moduleObject, bool fullBuild, string projectSrc)
        {
            // Outside a full build, only modules flagged Yes get their policy regenerated.
            if (fullBuild || moduleObject.build == Module.BuildEnum.Yes)
            {
                FullBuild(moduleObject, projectSrc);
            }
        }

        /// <summary>
        /// fullBuild
        /// </summary>
        /// <param name="moduleObject"></param>
        /// <param name="projectSrc"></param>
        static void FullBuild(ModuleObject moduleObject, string projectSrc)
        {
            // The model class name supplies the type hints. The MakeSmallHump form supplies the
            // parameter variable, so for a module named Order each model-taking method declares
            // Order followed by $ and that form.
            string name = moduleObject.name;
            string nameSmallHump = Helper.MakeSmallHump(moduleObject.name);
            // The docblock labels tie each ability to the actions it serves: viewAny for index,
            // view for show, create for create and store, update for edit and update, delete for
            // destroy. viewAny and create take only the user; the other five also take the model
            // instance. Every method is typed to return bool.
            string policyContent = "<?php\r\n\r\nnamespace App\\Policies;\r\n\r\nuse App\\Models\\" + name + ";\r\nuse App\\Models\\User;\r\nuse Illuminate\\Auth\\Access\\HandlesAuthorization;\r\n\r\nclass " + name + "Policy extends Policy\r\n{" +
                    "\r\n    use HandlesAuthorization;" +
                    "\r\n" +
                    "\r\n    /**" +
                    "\r\n     * index" +
                    "\r\n     *" +
                    "\r\n     * @param User $user" +
                    "\r\n     * @return mixed" +
                    "\r\n     */" +
                    "\r\n    public function viewAny(User $user): bool" +
                    "\r\n    {" +
                    "\r\n        //" +
                    "\r\n        return true;" +
                    "\r\n    }" +      
                    "\r\n" +
                    "\r\n    /**" +
                    "\r\n     * show" +
                    "\r\n     *" +
                    "\r\n     * @param User $user" +
                    "\r\n     * @param  " + name + "  $" + nameSmallHump +
                    "\r\n     * @return mixed" +
                    "\r\n     */" +
                    "\r\n    public function view(User $user, " + name + " $" + nameSmallHump + "): bool" +
                    "\r\n    {" +
                    "\r\n        //" +
                    "\r\n        return true;" +
                    "\r\n    }" +
                    "\r\n" +
                    "\r\n    /**" +
                    "\r\n     * create, store" +
                    "\r\n     *" +
                    "\r\n     * @param User $user" +
                    "\r\n     * @return mixed" +
                    "\r\n     */" +
                    "\r\n    public function create(User $user): bool" +
                    "\r\n    {" +
                    "\r\n        //" +
                    "\r\n        return true;" +
                    "\r\n    }" +
                    "\r\n" +
                    "\r\n    /**" +
                    "\r\n     * edit, update" +
                    "\r\n     *" +
                    "\r\n     * @param User $user" +
                    "\r\n     * @param  " + name + "  $" + nameSmallHump +
                    "\r\n     * @return mixed" +
                    "\r\n     */" +
                    "\r\n    public function update(User $user, " + name + " $" + nameSmallHump + "): bool" +
                    "\r\n    {" +
                    "\r\n        //" +
                    "\r\n        return true;" +
                    "\r\n    }" +
                    "\r\n" +
                    "\r\n    /**" +
                    "\r\n     * destroy" +
                    "\r\n     *" +
                    "\r\n     * @param User $user" +
                    "\r\n     * @param  " + name + "  $" + nameSmallHump +
                    "\r\n     * @return mixed" +
                    "\r\n     */" +
                    "\r\n    public function delete(User $user, " + name + " $" + nameSmallHump + "): bool" +
                    "\r\n    {" +
                    "\r\n        //" +
                    "\r\n        return true;" +
                    "\r\n    }" +
                    "\r\n" +
                    "\r\n    /**" +
                    "\r\n     * Determine whether the user can restore the model." +
                    "\r\n     *" +
                    "\r\n     * @param User $user" +
                    "\r\n     * @param  " + name + "  $" + nameSmallHump +
                    "\r\n     * @return mixed" +
                    "\r\n     */" +
                    "\r\n    public function restore(User $user, " + name + " $" + nameSmallHump + "): bool" +
                    "\r\n    {" +
                    "\r\n        //" +
                    "\r\n        return true;" +
                    "\r\n    }" +
                    "\r\n" +
                    "\r\n    /**" +
                    "\r\n     * Determine whether the user can permanently delete the model." +
                    "\r\n     *" +
                    "\r\n     * @param User $user" +
                    "\r\n     * @param  " + name + "  $" + nameSmallHump +
                    "\r\n     * @return mixed" +
                    "\r\n     */" +
                    "\r\n    public function forceDelete(User $user, " + name + " $" + nameSmallHump + "): bool" +
                    "\r\n    {" +
                    "\r\n        //" +
                    "\r\n        return true;" +
                    "\r\n    }" +
                    "\r\n}\r\n";

            //file ---------------------------------
            FileHelper.CreateNewFile(projectSrc + @"\app\Policies\" + name + "Policy.php", policyContent);
        }
    }
}
