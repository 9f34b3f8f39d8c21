/*
 * Each test gets its own copy of the example/laravel sample in a unique temp folder. xUnit creates
 * a new instance per test, so the constructor copies the sample and Dispose deletes it. A helper
 * builds the UserAddress module description. Most tests run one job and read the written file
 * back, matching fragments by substring and, for inserted text, by position between a heading and
 * a marker line. Two tests check rules: a module flagged No leaves the app folder untouched, and
 * an entry whose marker is removed is skipped while the rest still land.
 */
using Build.Laravel.Windows;
using Build.Models;
using System;
using System.IO;
using Xunit;

namespace Build.Tests
{
    /// <summary>
    /// Runs each job on a copy of example/laravel and reads back what it wrote.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so every instance writes to a folder
        /// no other test shares.
        /// </summary>
        readonly string projectSrc = Path.Combine(Path.GetTempPath(), "build-tests-" + Guid.NewGuid().ToString("N"));

        public JobTests()
        {
            string sample = AppContext.BaseDirectory;
            // Climbs from the test binary folder until it finds example/laravel; if no ancestor
            // has it, the loop ends only by failing once it passes the root.
            while (!Directory.Exists(Path.Combine(sample, "example", "laravel")))
            {
                // BaseDirectory ends with a separator; without TrimEnd, GetDirectoryName would
                // just strip that separator and the loop would not climb.
                sample = Path.GetDirectoryName(sample.TrimEnd(Path.DirectorySeparatorChar));
            }
            sample = Path.Combine(sample, "example", "laravel");
            foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                // Keeps each file's path relative to the sample, so jobs find the same layout
                // under projectSrc.
                string copy = Path.Combine(projectSrc, Path.GetRelativePath(sample, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        }

        public void Dispose()
        {
            Directory.Delete(projectSrc, true);
        }

        /// <summary>
        /// The build flag is a parameter so the same description serves both Yes and No tests. The
        /// fields use pay_status and photo, so the output shows the name conversions, e.g.
        /// PayStatus, photo_id and user_addresses.
        /// </summary>
        static ModuleCollection UserAddress(Module.BuildEnum build)
        {
            var moduleCollection = new ModuleCollection
            {
                moduleObject = new ModuleObject { name = "UserAddress", description = "用户地址", build = build }
            };
            moduleCollection.fieldObjects.Add(new FieldObject { name = "id", description = "ID", type = Field.TypeEnum.Primary });
            moduleCollection.fieldObjects.Add(new FieldObject { name = "title", description = "标题", type = Field.TypeEnum.String });
            moduleCollection.fieldObjects.Add(new FieldObject { name = "pay_status", description = "支付状态", type = Field.TypeEnum.TinyInteger });
            moduleCollection.fieldObjects.Add(new FieldObject { name = "photo", description = "照片", type = Field.TypeEnum.Storage });
            moduleCollection.fieldObjects.Add(new FieldObject { name = "timestamps", description = "时间", type = Field.TypeEnum.Timestamps });
            moduleCollection.fieldObjects.Add(new FieldObject { name = "deleted_at", description = "删除时间", type = Field.TypeEnum.SoftDelete });
            moduleCollection.relationObjects.Add(new RelationObject
            {
                type = Relation.TypeEnum.BelongsTo,
                aimModuleObject = new ModuleObject { name = "User", description = "用户", build = Module.BuildEnum.No }
            });
            return moduleCollection;
        }

        string Read(string path)
        {
            return File.ReadAllText(Path.Combine(projectSrc, path));
        }

        /// <summary>
        /// Asserts that fragment stands in text after the line that holds after and before the
        /// line that holds marker, and that the marker keeps a line of its own.
        /// </summary>
        static void AssertAbove(string text, string after, string fragment, string marker)
        {
            // The fragment's index must lie in [index of after + 1, index of marker − 1]. Example:
            // after at 10, marker at 50 and fragment at 30 passes. A missing fragment gives −1,
            // which is below any lower bound, so the check fails.
            Assert.InRange(text.IndexOf(fragment, StringComparison.Ordinal), text.IndexOf(after, StringComparison.Ordinal) + 1, text.IndexOf(marker, StringComparison.Ordinal) - 1);
            // Splitting on '\n' and trimming strips '\r' and indentation, so this holds only if
            // the marker is still alone on its line and nothing was glued onto it.
            Assert.Contains(marker, Array.ConvertAll(text.Split('\n'), line => line.Trim()));
        }

        [Fact]
        public void PolicyWritesTheModulesPolicy()
        {
            Policy.Build(UserAddress(Module.BuildEnum.Yes).moduleObject, false, projectSrc);

            string policy = Read("app/Policies/UserAddressPolicy.php");
            Assert.StartsWith("<?php", policy);
            Assert.Contains("class UserAddressPolicy extends Policy", policy);
            Assert.Contains("public function view(User $user, UserAddress $userAddress): bool", policy);
        }

        [Fact]
        public void RequestWritesStoreAndShowRules()
        {
            Request.Build(UserAddress(Module.BuildEnum.Yes), new Setting(), false, projectSrc);

            string request = Read("app/Http/Requests/Api/UserAddressRequest.php");
            Assert.Contains("class UserAddressRequest extends FormRequest", request);
            Assert.Contains("'user_id' => ['required', 'integer', new CheckUserIdToUserAddress],", request);
            Assert.Contains("'photo_id' => 'sometimes|nullable|integer|exists:resource_storages,id'", request);
            // The trailing ", " inside Rule::in is part of the expected text, so it must be kept
            // when changing the generator.
            Assert.Contains("Rule::in(UserAddress::PAY_STATUS_CODE_NORMAL, UserAddress::PAY_STATUS_CODE_CLOSE, )", request);
            Assert.Contains("'id' => 'required|integer|exists:user_addresses,id'", request);
        }

        [Fact]
        public void ObserverWritesTheObserverAndRegistersIt()
        {
            Observer.Build(UserAddress(Module.BuildEnum.Yes), false, projectSrc);

            string observer = Read("app/Observers/UserAddressObserver.php");
            Assert.Contains("class UserAddressObserver", observer);
            Assert.Contains("public function saving(UserAddress $userAddress)", observer);
            Assert.Contains("if ($userAddress->isDirty('photo_id')) {", observer);
            Assert.Contains("if (($original['photo_id'] ?? 0) != 0) {", observer);
            string provider = Read("app/Providers/ObserverProvider.php");
            // The registration must fall between the boot() line and the observer marker.
            AssertAbove(provider, "public function boot()", @"\App\Models\UserAddress::observe(\App\Observers\UserAddressObserver::class);", "//<------ observer↑");
        }

        [Fact]
        public void OpenApiInsertsEachFragmentAboveItsMarker()
        {
            OpenApi.Build(UserAddress(Module.BuildEnum.Yes), projectSrc);

            string yaml = Read("docs/project_api.yaml");
            // Each heading starts with "\n" so it matches the top-level key and not an indented
            // use. Each fragment ends in "\r\n", so the output must use CRLF breaks.
            AssertAbove(yaml, "\ntags:", "  - name: UserAddress\r\n", "#<------ tags↑");
            AssertAbove(yaml, "\npaths:", "  /user_address:\r\n", "#<------ paths↑");
            AssertAbove(yaml, "\nparameters:", "  UserAddressPayStatus:\r\n", "#<------ parameters↑");
            AssertAbove(yaml, "\ndefinitions:", "  UserAddressPayStatusEnum:\r\n", "#<------ definitions↑");
            Assert.Contains("        $ref: \"#/definitions/User\"", yaml);
            Assert.Contains("  /user_address/{id}:\r\n    parameters:\r\n      - name: id\r\n        in: path\r\n", yaml);
            // No line of the output may end in ": -".
            Assert.DoesNotContain(": -\r\n", yaml);
        }

        // The rules the jobs rest on -----------------------------------------

        [Fact]
        public void IncrementalBuildOfModuleFlaggedNoWritesNothing()
        {
            ModuleCollection moduleCollection = UserAddress(Module.BuildEnum.No);
            // Read before the jobs run, so the comparison below can show the file was left
            // unchanged.
            string provider = Read("app/Providers/ObserverProvider.php");

            Policy.Build(moduleCollection.moduleObject, false, projectSrc);
            Request.Build(moduleCollection, new Setting(), false, projectSrc);
            Observer.Build(moduleCollection, false, projectSrc);

            // After the jobs, the sample's ObserverProvider.php must still be the only file under
            // app. Backslashes are turned into '/' so the expected path matches on Windows too.
            Assert.Equal(new[] { "app/Providers/ObserverProvider.php" }, Array.ConvertAll(Directory.GetFiles(Path.Combine(projectSrc, "app"), "*", SearchOption.AllDirectories), file => Path.GetRelativePath(projectSrc, file).Replace('\\', '/')));
            Assert.Equal(provider, Read("app/Providers/ObserverProvider.php"));
        }

        [Fact]
        public void EntryWhoseTagIsMissingIsLeftOutAndTheOthersArePlaced()
        {
            string path = Path.Combine(projectSrc, "docs", "project_api.yaml");
            // The pattern matches only a marker line ending in a bare '\n'; if it matched nothing,
            // the parameters fragment would still be inserted and the DoesNotContain below would
            // fail.
            File.WriteAllText(path, File.ReadAllText(path).Replace("  #<------ parameters↑\n", ""));

            OpenApi.Build(UserAddress(Module.BuildEnum.Yes), projectSrc);

            string yaml = Read("docs/project_api.yaml");
            // With its marker gone, the parameters fragment is absent, while the other three still
            // sit above their markers.
            Assert.DoesNotContain("  UserAddressPayStatus:\r\n", yaml);
            AssertAbove(yaml, "\ntags:", "  - name: UserAddress\r\n", "#<------ tags↑");
            AssertAbove(yaml, "\npaths:", "  /user_address:\r\n", "#<------ paths↑");
            AssertAbove(yaml, "\ndefinitions:", "  UserAddressPayStatusEnum:\r\n", "#<------ definitions↑");
        }
    }
}
