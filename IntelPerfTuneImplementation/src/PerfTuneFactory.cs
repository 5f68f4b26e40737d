using Intel.PerfTune.FullControl;

namespace Intel.PerfTune.Implementation {
    // This class contains the code necessary to create the uuderlying instances of the various parameter classes.
    // This enables us to seal the whole project, and it makes the design less brittle to future changes.

    public static class PerfTuneFactory {
        /// <summary>
        /// Each call returns a new instance, so two callers never share tuning or memory state
        /// through the factory.
        /// </summary>
        public static IPerfTune CreatePerfTune() {
            return new PerfTune();
        }
        public static IMemoryStick CreateMemoryStick() {
            return new MemoryStick();
        }
        public static IMemoryTiming CreateMemoryTiming() {
            return new MemoryTiming();
        }
    }
}
