/*
 * Checks that ParameterEventHandler passes a parameter's value, minimum and maximum changes to the
 * given callbacks in the order they happen, and passes nothing once it is disposed.
 */
using System.Collections.Generic;

using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Implementation;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Client;
using Xunit;

namespace PerfTune.Tests
{
    public class ClientTests
    {
        [Fact]
        public void ParameterEventHandlerRelaysValueAndRangeChangesUntilDisposed()
        {
            IParameterContinuousNumeric<int> p = ParameterFactory.CreateContinuousNumeric<int>(1, 0, 10);
            List<string> seen = new List<string>();
            ParameterEventHandler<int> handler = new ParameterEventHandler<int>(null, p,
                (s, v) => seen.Add("value " + v), null, null,
                (s, v) => seen.Add("min " + v), (s, v) => seen.Add("max " + v));

            p.Value = 5;
            p.Maximum = 20;
            p.Minimum = 2;
            handler.Dispose();
            p.Value = 6;

            // value 6 is absent because it was written after Dispose.
            Assert.Equal(new[] { "value 5", "max 20", "min 2" }, seen);
        }
    }
}
