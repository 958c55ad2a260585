using System;
using System.Collections.Generic;
using System.Linq;
using DALRITRO.Framework;
using Xunit;

namespace BackEnd.Tests.DALRITROFramework
{
    public class FrameworkTests
    {
        /// <summary>
        /// Reads come only from Values; a key that is not there reads as null.
        /// </summary>
        private sealed class Settings : IEnvironment
        {
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
            public bool IsInAzure => false;
            public bool IsAppService => false;
            public string GetMachineInstance() => Environment.MachineName;
            public ExecutionMode ExecutionMode => ExecutionMode.BackgroundWorker;
            public string ReadConfigSetting(string settingName) => this.Values.TryGetValue(settingName, out var v) ? v : null;
        }

        [Fact]
        public void ConfigReaderConvertsCachesAndFallsBackToTheDefault()
        {
            var settings = new Settings();
            settings.Values["FrameworkTests.Port"] = "8080";
            settings.Values["FrameworkTests.Empty"] = "";
            var reader = new ConfigReader(settings);

            Assert.Equal(8080, reader.ReadConfigSetting("FrameworkTests.Port", 1));
            // An empty value counts as unset, so the default 7 comes back.
            Assert.Equal(7, reader.ReadConfigSetting("FrameworkTests.Empty", 7));
            Assert.Equal(3, reader.ReadConfigSetting("FrameworkTests.Missing", 3));
            settings.Values["FrameworkTests.Port"] = "9090";
            // The first converted value is cached per key, so the change to 9090 is not seen.
            Assert.Equal(8080, reader.ReadConfigSetting("FrameworkTests.Port", 1));

            // The first reader of a setting type fixes its environment; a value it cannot convert throws and is not cached.
            settings.Values["FrameworkTests.Bad"] = "not a number";
            // This reader's own Settings lacks the key, so the throw can only come from the value
            // in the first environment.
            Assert.ThrowsAny<Exception>(() => new ConfigReader(new Settings()).ReadConfigSetting("FrameworkTests.Bad", 1));
            settings.Values["FrameworkTests.Bad"] = "5";
            Assert.Equal(5, reader.ReadConfigSetting("FrameworkTests.Bad", 1));
        }

        [Fact]
        public void DateExtensionsCountDaysWeeksAndOffsets()
        {
            var day = new DateTime(2026, 1, 7, 15, 0, 0);

            // Each whole day at midnight, from the start's date up to but not including the end's
            // date. A start two days back gives two days.
            Assert.Equal(new[] { new DateTime(2026, 1, 5), new DateTime(2026, 1, 6) }, new DateTime(2026, 1, 5, 9, 0, 0).GetAllDaysUpTo(day).ToArray());
            Assert.Empty(day.GetAllDaysUpTo(day.AddHours(-20)));
            Assert.Equal(2, day.GetWeekOfYear());
            Assert.Equal(1, day.AddDays(-1).GetWeekOfYear());
            Assert.Equal(day, day.ToUtc(-60).ToLocalTime(-60));
            Assert.Equal(day.AddHours(-1), day.ToUtc(-60));
            // 10019999 ticks are 1001.9999 ms; the fraction is dropped, not rounded.
            Assert.Equal(1001, new DateTime(1970, 1, 1).AddTicks(10019999).ToJavaScriptMillisecondsFormat());
            Assert.True(day.IsBetween(day, day));
        }

        [Fact]
        public void StringExtensionsAddAndRemoveOneEnding()
        {
            // Only one ending is removed, and null becomes empty.
            Assert.Equal("a/", "a//".MustNotEndWith("/"));
            Assert.Equal(string.Empty, ((string)null).MustNotEndWith("/"));
            Assert.Equal("a/", "a".MustEndWith("/"));
            Assert.Equal("a/", "a/".MustEndWith("/"));
            // Unlike MustNotEndWith, null stays null.
            Assert.Null(((string)null).MustEndWith("/"));
        }

        [Fact]
        public void ExceptionReportNamesTheInnermostExceptionAndDefaultsAreDetected()
        {
            // Only the innermost exception's type and message appear in the report.
            var report = new Exception("outer", new InvalidOperationException("inner")).GetFullReport();

            Assert.Contains("System.InvalidOperationException", report);
            Assert.Contains("inner", report);
            Assert.DoesNotContain("outer", report);
            Assert.True(0.IsDefault());
            Assert.True(((string)null).IsDefault());
            Assert.False("x".IsDefault());
        }
    }
}
