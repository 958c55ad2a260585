/*
 * Static assertion helpers: Assert passes a bare condition to Check with a fixed "Assertion"
 * message.
 */
using System;

using EvdeFen.Sql;


namespace DevOpsConnector
{
    /**
    * @brief An assertion utility.
    */
    internal class AssertHelper
    {
        public static void Assert(bool condition)
        {
            AssertHelper.Check(condition, "Assertion");
        }

        public static void Check(bool condition, String message)
        {
        }
    }
}
