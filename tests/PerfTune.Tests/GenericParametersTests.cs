/*
 * Checks the parameter classes. It covers the range and supported-set checks on writes, the split
 * between a client's proposed value and the owner's value, change events raised only on real
 * changes, and moderators that limit how often changes are passed on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Implementation;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Xunit;

namespace PerfTune.Tests
{
    public class GenericParametersTests
    {
        [Fact]
        public void ValuesOutsideTheRangeOrTheSupportedSetAreRefused()
        {
            IParameterContinuousNumeric<float> range = ParameterFactory.CreateContinuousNumeric<float>(5f, 0f, 10f);
            IParameterDiscrete<int> set = ParameterFactory.CreateDiscrete<int>(1, new List<int> { 1, 2 }.AsReadOnly());

            // Each refused write throws and leaves both the proposed value and the value as they
            // were, which the asserts below confirm.
            Assert.Throws<ArgumentOutOfRangeException>(() => range.ProposedValue = 10.5f);
            // Writes through the untyped IParameter interface are range-checked too.
            Assert.Throws<ArgumentOutOfRangeException>(() => ((IParameter)range).Value = -1);
            Assert.Throws<ArgumentOutOfRangeException>(() => set.ProposedValue = 3);
            Assert.Equal(5f, range.ProposedValue);
            Assert.Equal(5f, range.Value);
            Assert.Equal(1, set.ProposedValue);

            // Without a list any value goes, as the owners do before writing a value from the hardware.
            set.SupportedValues = null;
            set.Value = 3;
            Assert.Equal(3, set.Value);
        }

        [Fact]
        public void AClientWriteOnlyProposesAndTheOwnerMakesItTheValue()
        {
            IParameterDiscrete<bool> p = ParameterFactory.CreateDiscrete<bool>(false, null);
            IParameterInput<bool> input = p;

            // A client write is refused until the owner makes the value writable.
            Assert.Throws<InvalidOperationException>(() => input.Value = true);
            p.IsValueWritable = true;
            input.Value = true;
            Assert.True(p.ProposedValue);
            Assert.False(p.Value);

            // The owner copying the proposal is what changes the value that clients read.
            p.Value = p.ProposedValue;
            Assert.True(input.Value);
        }

        [Fact]
        public void ChangeEventsAreRaisedOncePerChangeOnly()
        {
            IParameterContinuousNumeric<int> p = ParameterFactory.CreateContinuousNumeric<int>(1, 0, 10);
            List<string> raised = new List<string>();
            p.OnValueChanged += (s, v) => raised.Add("value " + v);
            ((IParameterReader)p).OnValueChanged += (s, v) => raised.Add("boxed " + v);
            p.OnProposedValueChanged += (s, v) => raised.Add("proposed " + v);
            p.OnMaximumChanged += (s, v) => raised.Add("max " + v);

            // Writes of the current values (value 1, then maximum 10) raise nothing. The write of
            // 2 raises both the typed and the boxed value events but no proposed event.
            p.Value = 1;
            p.Maximum = 10;
            p.Value = 2;
            p.ProposedValue = 3;
            p.Maximum = 20;

            Assert.Equal(new[] { "value 2", "boxed 2", "proposed 3", "max 20" }, raised);

            // A copy starts without the original's handlers.
            raised.Clear();
            ((IParameter)p.Clone()).Value = 5;
            Assert.Empty(raised);
        }

        [Fact]
        public void ModeratorsPassOnAtMostOneChangePerIntervalWithTheLatestValue()
        {
            IParameter<int> p = ParameterFactory.CreateSimple<int>();
            List<int> values = new List<int>();
            List<int> proposed = new List<int>();
            ManualResetEvent held_change_passed = new ManualResetEvent(false);
            using (ParameterProposedValueChangedModerator<int> moderator = new ParameterProposedValueChangedModerator<int>(p, 300))
            {
                // The handlers can run on a thread other than the test's, so values is read and
                // written under its lock.
                moderator.OnValueChangedModerated += (s, v) => { lock (values) values.Add(v); if (values.Count == 2) held_change_passed.Set(); };
                moderator.OnProposedValueChangedModerated += (s, v) => proposed.Add(v);

                // With a 300 ms interval, 1 passes at once, while 2 and 3 are held and only the
                // latest, 3, passes when the interval ends.
                p.Value = 1;
                p.Value = 2;
                p.Value = 3;
                p.ProposedValue = 4;
                lock (values)
                    Assert.Equal(new[] { 1 }, values);

                Assert.True(held_change_passed.WaitOne(5000));
                // Waiting past another interval shows that no further value follows.
                Thread.Sleep(400);
                lock (values)
                    Assert.Equal(new[] { 1, 3 }, values);
                Assert.Equal(new[] { 4 }, proposed);
            }
        }
    }
}
