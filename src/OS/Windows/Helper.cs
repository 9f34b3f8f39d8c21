using Humanizer;
using System;

namespace Build.OS.Windows
{
    /// <summary>
    /// Naming rules of a Laravel project, and random example values for the API docs.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// "pay_status" gives "PayStatus" (a class name).
        /// </summary>
        public static string MakeBigHump(string name)
        {
            return name.Pascalize();
        }

        /// <summary>
        /// "UserAddress" gives "userAddress" (a PHP variable).
        /// </summary>
        public static string MakeSmallHump(string name)
        {
            return name.Camelize();
        }

        /// <summary>
        /// "UserAddress" gives "user_address".
        /// </summary>
        public static string MakeSnakelike(string name)
        {
            return name.Underscore();
        }

        /// <summary>
        /// "user_address" gives "user_addresses" (a table name).
        /// </summary>
        public static string MakePlural(string name)
        {
            return name.Pluralize();
        }

        public static int RandomNumber()
        {
            return Random.Shared.Next(1, int.MaxValue);
        }

        public static string RandomString(int length)
        {
            const string letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            char[] chars = new char[length];
            for (int i = 0; i < length; i++)
            {
                chars[i] = letters[Random.Shared.Next(letters.Length)];
            }
            return new string(chars);
        }

        public static DateTime RandomDate()
        {
            return DateTime.Now.AddSeconds(-Random.Shared.Next(365 * 24 * 3600));
        }
    }
}
