/*
 * Tests for a utility library. They check that a launch-progress record can be read from a second
 * application domain, and that exception logging appends to a debug file. They also parse a
 * hand-built SMBIOS table without WMI and check that a one-shot timer can be re-armed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Intel.Utilities;
using Intel.Utilities.Smbios;
using Xunit;

namespace PerfTune.Tests
{
    public class UtilitiesTests
    {
        // The splash screen reads the record in another application domain (its own statics), as the
        // client process does.
        [Fact]
        public void LaunchProgressWrittenByServerIsReadElsewhere()
        {
            // After one starting update and one further update, the test expects the range 25 to
            // 50 and a task whose first word is "Starting".
            XtuServiceLaunchProgress.UpdateProgressInfo(starting: true);
            XtuServiceLaunchProgress.UpdateProgressInfo(starting: false);
            // Reusing this domain's setup lets the new domain load the test and library
            // assemblies, while its static fields start fresh.
            AppDomain splash = AppDomain.CreateDomain("splash", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // DoCallBack runs a static method with no return value, so the result comes back
                // through the domain's SetData and GetData slots.
                splash.DoCallBack(ReadProgress);
                Assert.Equal("25-50 Starting", splash.GetData("progress"));
            }
            finally
            {
                // Unloading in finally keeps a failed assertion from leaving the extra domain
                // loaded.
                AppDomain.Unload(splash);
            }
            // Four more non-starting updates are expected to raise the upper bound to 100.
            for (int i = 0; i < 4; i++)
                XtuServiceLaunchProgress.UpdateProgressInfo(starting: false);
            Assert.Equal(100, XtuServiceLaunchProgress.GetProgressInfo().MaxProgress);
            XtuServiceLaunchProgress.ClearProgressInfo();
            Assert.Null(XtuServiceLaunchProgress.GetProgressInfo());
        }

        private static void ReadProgress()
        {
            XtuServiceLaunchProgress.ProgressInfo pi = XtuServiceLaunchProgress.GetProgressInfo();
            // Only the first word of the task text is compared, so the rest of that text can
            // change without breaking the test.
            AppDomain.CurrentDomain.SetData("progress", string.Format("{0}-{1} {2}", pi.MinProgress, pi.MaxProgress, pi.InitTask.Split(' ')[0]));
        }

        [Fact]
        public void LogAppendsEntriesToDebugFile()
        {
            ExceptionFileGenerator.ExceptionFileGen.FileGenerator();
            string file = ExceptionFileGenerator.ExceptionFileGen.FileName;
            // DefaultFileName is static and shared, so it is saved here and restored in finally.
            string defaultFile = ExceptionHandling.DefaultFileName;
            try
            {
                ExceptionHandling.Log(EventLogEntryType.Error, "first reason", new InvalidOperationException("boom"), null, file);
                ExceptionHandling.Log(EventLogEntryType.Information, "second reason", null, null, file);
                // The third call passes no file, so it writes to DefaultFileName, which is pointed
                // at the same file first.
                ExceptionHandling.DefaultFileName = file;
                ExceptionHandling.Log(EventLogEntryType.Warning, "third reason", new List<Exception> { new TimeoutException("late") });
                string text = File.ReadAllText(file);
                Assert.StartsWith(DirectoryLookup.ApplicationDirectory(), file);
                Assert.Contains("first reason", text);
                Assert.Contains("boom", text);
                Assert.Contains("second reason", text);
                Assert.Contains("late", text);
            }
            finally
            {
                ExceptionHandling.DefaultFileName = defaultFile;
                File.Delete(file);
            }
        }

        private class RawSmbiosData : SmbiosData
        {
            // Loads the table the WMI query returns, without the query the constructor makes.
            public static RawSmbiosData Load(byte[] table)
            {
                // This skips every constructor, including the one that queries WMI. The table
                // fields are then filled in by hand before _LoadStructures parses them.
                RawSmbiosData data = (RawSmbiosData)FormatterServices.GetUninitializedObject(typeof(RawSmbiosData));
                data.m_smbiosValueArray = table;
                data.m_SmbiosDataWholeLength = table.Length;
                data._LoadStructures();
                return data;
            }
        }

        private static IEnumerable<byte> Structure(byte type, byte[] fields, params string[] strings)
        {
            // The header is type, length (4 header bytes plus the formatted fields), then handle
            // 0x1234 stored low byte first.
            List<byte> s = new List<byte> { type, (byte)(4 + fields.Length), 0x34, 0x12 };
            s.AddRange(fields);
            foreach (string text in strings)
                s.AddRange(Encoding.ASCII.GetBytes(text + "\0"));
            // An extra zero ends the string set. With no strings the set is two zeros, so
            // Structure(127, empty) gives 7F 04 34 12 00 00.
            s.Add(0);
            if (strings.Length == 0)
                s.Add(0);
            return s;
        }

        [Fact]
        public void SmbiosTableSplitsIntoStructures()
        {
            // In the type 17 fields, bytes 00 08 give size 0x0800 = 2048, 0x0D is SODIMM, 0x18 is
            // DDR3, 0x80 sets the synchronous bit, and 35 05 give speed 0x0535 = 1333. String
            // indices 1 and 2 pick "DIMM0" and "BANK 0".
            byte[] table = Structure(2, new byte[] { 1, 2, 0, 0, 0 }, "Maker", "Board")
                .Concat(Structure(17, new byte[] { 0x00, 0x10, 0xFE, 0xFF, 64, 0, 64, 0, 0x00, 0x08, 0x0D, 0, 1, 2, 0x18, 0x80, 0x00, 0x35, 0x05, 0, 0, 0, 0 }, "DIMM0", "BANK 0"))
                .Concat(Structure(127, new byte[0])).ToArray();
            RawSmbiosData data = RawSmbiosData.Load(table);

            // Single also checks that exactly one baseboard structure was parsed.
            SmbiosType2 board = (SmbiosType2)data.GetStructureList((byte)SmbiosTypes.BaseboardInformation).Single();
            Assert.Equal("Maker", board.Manufacturer);
            Assert.Equal("Board", board.Product);
            SmbiosType17 dimm = (SmbiosType17)data.GetStructureList((byte)SmbiosTypes.MemoryDevice).Single();
            Assert.Equal(0x1234, dimm.Handle);
            Assert.Equal(2048, dimm.Size);
            Assert.Equal(1333, dimm.Speed);
            Assert.Equal(MemoryFormFactor.SoDimm, dimm.FormFactor);
            Assert.Equal(MemoryDeviceType.Ddr3, dimm.MemoryType);
            Assert.True(dimm.TypeDetail.Synchronous);
            Assert.Equal("DIMM0", dimm.DeviceLocator);
            Assert.Equal("BANK 0", dimm.BankLocator);
            Assert.Single(data.GetStructureList(127));
        }

        [Fact]
        public void HighPriorityTimerFiresOnceEachTimeItIsEnabled()
        {
            using (ManualResetEvent fired = new ManualResetEvent(false))
            using (HighPriorityTimer timer = new HighPriorityTimer { Interval = 10, AutoReset = false })
            {
                timer.Elapsed += (sender, time) => fired.Set();
                timer.Enabled = true;
                // The five-second wait bounds the test if the timer never fires.
                Assert.True(fired.WaitOne(5000));

                // disabled and enabled again, it fires once more
                fired.Reset();
                // With AutoReset off the timer stops after one firing, so the test expects turning
                // Enabled off and on to arm it again.
                timer.Enabled = false;
                timer.Enabled = true;
                Assert.True(fired.WaitOne(5000));
            }
        }
    }
}
