/*
 * Implements Plugin.BLE's IService with simulated data: it builds a fixed set of mock
 * characteristics, keeps them in one list that the lookup methods search, and starts one async
 * method per mock characteristic that pushes values in through SetSimulatedValue. The constructor
 * fills the list, adds the fault code and parameter request/response characteristics, and then
 * starts every simulation without awaiting it. A single mode field chooses between steady values
 * and scripted sequences that mix large jumps, one- and two-entry arrays and null entries. In the
 * steady mode one sweep loop drives engine speed, boat speed, fuel rate, absolute rudder angle and
 * both power trim channels, and the own methods of the last five return at once.
 */
using Plugin.BLE.Abstractions.Contracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Exceptions;
using SelneVio.Platform.FaultCodes;

namespace SelneVio.Shared.MockupDevices
{
    /// <summary>
    /// Serves as a BLE service with no device behind it, so code that walks services and
    /// characteristics can run against it. State lives in instance fields and the shared Random,
    /// and the simulation tasks started by the constructor keep writing to the characteristic
    /// fields for as long as they run.
    /// </summary>
    public class MockupBLEService : IService
    {
        /// <summary>
        /// Simulation type: either always inside thresholds or random.
        /// </summary>
        private SimulationType simulationType = SimulationType.Stable;

        /// <summary>
        /// Each simulation method checks this value, either once on entry or on every pass of its
        /// loop, and takes the matching branch. Nothing in this class assigns the mode field after
        /// its initializer.
        /// </summary>
        enum SimulationType
        {
            /// <summary>
            /// Constant values re-sent at fixed intervals, plus the shared sweep in
            /// EngineSpeedSimulation.
            /// </summary>
            Stable,
            /// <summary>
            /// Scripted sequences with random 1–2 s pauses (500–999 ms for engine hours, fixed
            /// pauses for fuel level).
            /// </summary>
            Random
        }

        /// <summary>
        /// Fixed service identifier, parsed once when the instance is created.
        /// </summary>
        public Guid Id { get; } = Guid.Parse("fb3d8000-605e-408c-95d9-3cfdad60d82f");

        public string Name { get; } = "mockup_service";

        /// <summary>
        /// Reading this property throws NotImplementedException, so code that uses this mock must
        /// not read it.
        /// </summary>
        public bool IsPrimary => throw new NotImplementedException();

        /// <summary>
        /// Reading this property also throws NotImplementedException; the service has no device
        /// object to return.
        /// </summary>
        public IDevice Device => throw new NotImplementedException();

        /// <summary>
        /// Public, mutable list that both lookup methods read. After construction it holds the 24
        /// mock characteristics in alphabetical order, then the fault codes, parameter response and
        /// parameter request characteristics. Anything added later is visible to later lookups.
        /// </summary>
        public List<ICharacteristic> AllCharacteristics = new List<ICharacteristic>();

        /// <summary>
        /// One readonly mock per simulated value, each created with a fixed Uuid string. The
        /// simulation methods write to these fields directly and addCharacteristicsToService puts
        /// the same instances into AllCharacteristics, so a value set here is what a caller that
        /// found it through the list sees.
        /// </summary>
        private readonly MockupBLECharacteristic AverageFuelEconomyCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d80f0-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic AverageFuelRateCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8160-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic BatteryVoltageCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8080-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic BoatSpeedCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8090-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic CurrentDepthCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d80a0-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic DistanceToEmptyCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8100-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic DongleStatusCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d5000-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic EngineCoolantTemperatureCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8030-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic EngineHoursCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d80d0-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic EngineOilPressureCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8020-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic EngineSpeedCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8010-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic FuelEconomyCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8140-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic FuelLevelCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8040-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic FuelRateCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8150-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic FuelUsedCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8120-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic HeadingCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d80c0-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic PositionWGS84Characteristic = new MockupBLECharacteristic() { Uuid = "fb3d80b0-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic PowerTrimAngleCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8050-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic PowerTrimRelCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d80e0-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic RudderAngleAbsCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8060-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic RudderAngleRelCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8070-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic StdDevResolutionCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8170-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic TimeToEmptyFuelCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8130-605e-408c-95d9-3cfdad60d82f" };
        private readonly MockupBLECharacteristic TripDistanceCharacteristic = new MockupBLECharacteristic() { Uuid = "fb3d8110-605e-408c-95d9-3cfdad60d82f" };

        private int sinTime = 0;

        /// <summary>
        /// One Random instance shared by all simulation methods, used for the pause lengths and for
        /// the position jitter.
        /// </summary>
        Random rnd = new Random();

        /// <summary>
        /// Order matters: the list is built first, then the extra characteristics are added, and
        /// the simulations start last, so every characteristic already exists before any value is
        /// pushed.
        /// </summary>
        public MockupBLEService()
        {
            // Adds the 24 mock characteristics held in the readonly fields.
            addCharacteristicsToService();

            AllCharacteristics.Add(new FaultCodesCharacteristic());
            // The response characteristic is created first because the request characteristic
            // takes it as a constructor argument; both end up in the list, response before
            // request.
            ParameterResponseCharacteristic responseCharacteristic = new ParameterResponseCharacteristic();
            AllCharacteristics.Add(responseCharacteristic);
            AllCharacteristics.Add(new ParameterRequestCharacteristic(responseCharacteristic));



            // The returned task is discarded. Each simulation method runs synchronously up to its
            // first await, so the constructor returns once every loop has reached its first delay
            // or has finished.
            RunSimulation();
        }

        /// <summary>
        /// Linear search through AllCharacteristics that returns the first entry whose Id equals
        /// the argument, so with duplicate ids the earlier one wins. Nothing is awaited, so the
        /// returned task is already complete.
        /// </summary>
        public async Task<ICharacteristic> GetCharacteristicAsync(Guid id)
        {
            foreach (ICharacteristic c in AllCharacteristics)
            {
                if (c.Id == id)
                {
                    return c;
                }
            }
            // No entry matched: the task's result is null, with no exception.
            return null;
        }

        /// <summary>
        /// Hands back the same list instance as an already completed task, not a copy, so changes
        /// made through the result affect later calls to GetCharacteristicAsync.
        /// </summary>
        public Task<IList<ICharacteristic>> GetCharacteristicsAsync()
        {
            return Task.FromResult<IList<ICharacteristic>>(AllCharacteristics);
        }

        /// <summary>
        /// Calls StopUpdatesAsync on every entry in AllCharacteristics, including the fault code
        /// and parameter characteristics, and returns without waiting for those tasks.
        /// </summary>
        public void Dispose()
        {
            foreach (ICharacteristic c in AllCharacteristics)
            {
                c.StopUpdatesAsync();
            }
        }

        /// <summary>
        /// Runs in both modes: cycles endlessly through four three-entry patterns, holding each for
        /// 1000–1999 ms, so one round takes roughly 4 to 8 seconds.
        /// </summary>
        private async Task DongleStatusSimulation()
        {
            while (true)
            {
                DongleStatusCharacteristic.SetSimulatedValue(new double?[] { 0, 1, 0 });
                await Task.Delay(rnd.Next(1000, 2000));
                DongleStatusCharacteristic.SetSimulatedValue(new double?[] { 1, 0, 0 });
                await Task.Delay(rnd.Next(1000, 2000));
                DongleStatusCharacteristic.SetSimulatedValue(new double?[] { 1, 1, 0 });
                await Task.Delay(rnd.Next(1000, 2000));
                DongleStatusCharacteristic.SetSimulatedValue(new double?[] { 0, 0, 0 });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// In the steady mode this single loop feeds six characteristics at once, which is why the
        /// boat speed, fuel rate, absolute rudder angle and both power trim methods do nothing in
        /// that mode. The steady branch never exits, so the scripted loop below runs only when the
        /// mode is not steady on entry.
        /// </summary>
        private async Task EngineSpeedSimulation()
        {
            if (simulationType == SimulationType.Stable)
            {
                int sweepStep = 1;
                double engineSpeed = 0.0;
                double boatSpeed = 0.0;
                double fuelRate = 0.0;
                double rudderAngle = 0.0;
                double pwrTrim = 0.0;
                double pwrTrimRel = 0.0;

                bool up = true;
                while (true)
                {
                    // sweepStep sweeps 1 up to 400 and back down to 1, so every value below stays
                    // inside its range. At 50 ms a step, one pass takes about 399 × 50 ms ≈ 20 s,
                    // and a full round about 40 s.
                    if (sweepStep >= 400)
                        up = false;
                    else if (sweepStep <= 1)
                    {
                        // The sweep reaches 1 only by counting down from 2, so this sets the
                        // direction back to upward and leaves the step at 1. Trace: step 2 going
                        // down is sent and becomes 1; the next pass turns upward, sends 1 and
                        // moves to 2.
                        up = true;
                        sweepStep = 1;
                    }
                    
                    // Linear in sweepStep: 600 at the bottom, 5000 at sweepStep 400. For example,
                    // sweepStep 200 gives 600 + 4400 × 0.5 = 2800.
                    engineSpeed = 600 + 4400 * (sweepStep / 400.0);
                    // From 0 up to 27. At sweepStep 200 this is 13.5, and it is sent on the boat
                    // speed channel.
                    boatSpeed = 0f + 27 * (sweepStep / 400f);
                    // From 4.15 up to 94.15. At sweepStep 200 this is 4.15 + 45 = 49.15, and it is
                    // sent on the fuel rate channel.
                    fuelRate = 4.15 + 90 * (sweepStep / 400.0);
                    // From -20 to +20, so it is 0 at sweepStep 200 and the rudder swings side to
                    // side with the sweep.
                    rudderAngle = -20f + 40 * (sweepStep / 400.0);
                    // From -5 up to +4. At sweepStep 200 this is -0.5.
                    pwrTrim = -5 + 9 * (sweepStep / 400.0);
                    // The relative trim stays at 0 for the whole sweep.
                    pwrTrimRel = 0f;

                    // Engine speed and power trim angle are sent as two equal entries; boat speed,
                    // fuel rate and rudder angle as one entry each.
                    EngineSpeedCharacteristic.SetSimulatedValue(new double?[] { engineSpeed, engineSpeed });
                    BoatSpeedCharacteristic.SetSimulatedValue(new double?[] { boatSpeed });
                    FuelRateCharacteristic.SetSimulatedValue(new double?[] { fuelRate });
                    RudderAngleAbsCharacteristic.SetSimulatedValue(new double?[] { rudderAngle });
                    PowerTrimAngleCharacteristic.SetSimulatedValue(new double?[] { pwrTrim, pwrTrim });
                    PowerTrimRelCharacteristic.SetSimulatedValue(new double?[] { pwrTrimRel, pwrTrimRel });

                    // Steps by one in the current direction after the values are sent, so the
                    // turning points 400 and 1 are each sent once per round.
                    sweepStep = sweepStep + (up ? 1 : -1);
                    await Task.Delay(50);
                   
                }
            }

            // Scripted engine speed sequence of nine states, 1000–1999 ms each; the second entry
            // is null in the first two states and differs from the first entry in the rest.
            while (true)
            {
                EngineSpeedCharacteristic.SetSimulatedValue(new double?[] { 0, null});
                await Task.Delay(rnd.Next(1000, 2000));
                EngineSpeedCharacteristic.SetSimulatedValue(new double?[] { 1000, null });
                await Task.Delay(rnd.Next(1000, 2000));
                EngineSpeedCharacteristic.SetSimulatedValue(new double?[] { 2000, 800 });
                await Task.Delay(rnd.Next(1000, 2000));
                EngineSpeedCharacteristic.SetSimulatedValue(new double?[] { 3000, 1600 });
                await Task.Delay(rnd.Next(1000, 2000));
                EngineSpeedCharacteristic.SetSimulatedValue(new double?[] { 4000, 2400 });
                await Task.Delay(rnd.Next(1000, 2000));
                EngineSpeedCharacteristic.SetSimulatedValue(new double?[] { 5000, 3000 });
                await Task.Delay(rnd.Next(1000, 2000));
                EngineSpeedCharacteristic.SetSimulatedValue(new double?[] { 6000, 1000 });
                await Task.Delay(rnd.Next(1000, 2000));
                EngineSpeedCharacteristic.SetSimulatedValue(new double?[] { 2500, 900 });
                await Task.Delay(rnd.Next(1000, 2000));
                EngineSpeedCharacteristic.SetSimulatedValue(new double?[] { 700, 500 });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Rechecks the mode on every pass, so the branch taken can change between passes if the
        /// mode field changes.
        /// </summary>
        private async Task EngineOilPressureSimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    EngineOilPressureCharacteristic.SetSimulatedValue(new double?[] { 230 });
                    // The steady value is sent again every 20 seconds instead of only once.
                    await Task.Delay(20000);
                    continue;
                }
                // Scripted mode alternates between 0 and 200, each held for 1000–1999 ms.
                EngineOilPressureCharacteristic.SetSimulatedValue(new double?[] { 0 });
                await Task.Delay(rnd.Next(1000, 2000));
                EngineOilPressureCharacteristic.SetSimulatedValue(new double?[] { 200 });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Same pattern as the oil pressure loop: one constant every 20 s in the steady mode,
        /// otherwise a five-step sequence.
        /// </summary>
        private async Task EngineCoolantTemperatureSimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    EngineCoolantTemperatureCharacteristic.SetSimulatedValue(new double?[] { 85 });
                    await Task.Delay(20000);
                    continue;
                }
                EngineCoolantTemperatureCharacteristic.SetSimulatedValue(new double?[] { 0 });
                await Task.Delay(rnd.Next(1000, 2000));
                EngineCoolantTemperatureCharacteristic.SetSimulatedValue(new double?[] { 60 });
                await Task.Delay(rnd.Next(1000, 2000));
                // This step and the next send two entries, while the other steps send one.
                EngineCoolantTemperatureCharacteristic.SetSimulatedValue(new double?[] { 83, 20 });
                await Task.Delay(rnd.Next(1000, 2000));
                EngineCoolantTemperatureCharacteristic.SetSimulatedValue(new double?[] { 85, 87 });
                await Task.Delay(rnd.Next(1000, 2000));
                EngineCoolantTemperatureCharacteristic.SetSimulatedValue(new double?[] { 100 });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// The scripted branch uses fixed pauses of 3, 3, 3 and 5 seconds, so one round takes
        /// exactly 14 seconds plus loop time.
        /// </summary>
        private async Task FuelLevelSimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    FuelLevelCharacteristic.SetSimulatedValue(new double?[] { 83 });
                    await Task.Delay(20000);
                    continue;
                }
                FuelLevelCharacteristic.SetSimulatedValue(new double?[] { 0, 10 });
                await Task.Delay(3000);
                FuelLevelCharacteristic.SetSimulatedValue(new double?[] { 30, 20 });
                await Task.Delay(3000);
                FuelLevelCharacteristic.SetSimulatedValue(new double?[] { 63});
                await Task.Delay(3000);
                FuelLevelCharacteristic.SetSimulatedValue(new double?[] { 100 });
                await Task.Delay(5000);
            }
        }

        /// <summary>
        /// Only the scripted mode does anything here; in the steady mode the method returns at once
        /// and the power trim angle comes from the sweep in EngineSpeedSimulation.
        /// </summary>
        private async Task PowerTrimAngleSimulation()
        {
            if (simulationType == SimulationType.Random)
            {
                while (true)
                {
                    PowerTrimAngleCharacteristic.SetSimulatedValue(new double?[] { 0 });
                    await Task.Delay(rnd.Next(1000, 2000));

                    PowerTrimAngleCharacteristic.SetSimulatedValue(new double?[] { 0, 4 });
                    await Task.Delay(rnd.Next(1000, 2000));

                    // From here on the sequence tries arrays where the first, both or the second
                    // entry is null.
                    PowerTrimAngleCharacteristic.SetSimulatedValue(new double?[] { null, 4 });
                    await Task.Delay(rnd.Next(1000, 2000));

                    PowerTrimAngleCharacteristic.SetSimulatedValue(new double?[] { null, -3});
                    await Task.Delay(rnd.Next(1000, 2000));

                    PowerTrimAngleCharacteristic.SetSimulatedValue(new double?[] { null, null });
                    await Task.Delay(rnd.Next(1000, 2000));

                    PowerTrimAngleCharacteristic.SetSimulatedValue(new double?[] { -10, null });
                    await Task.Delay(rnd.Next(1000, 2000));
                }
            }
        }

        /// <summary>
        /// Scripted-only, like the trim angle: returns at once in the steady mode, where the sweep
        /// holds the relative trim at 0.
        /// </summary>
        private async Task PowerTrimRelSimulation()
        {
            if (simulationType == SimulationType.Random)
            {
                while (true)
                {
                    PowerTrimRelCharacteristic.SetSimulatedValue(new double?[] { 0 });
                    await Task.Delay(rnd.Next(1000, 2000));

                    PowerTrimRelCharacteristic.SetSimulatedValue(new double?[] { 33, 33 });
                    await Task.Delay(rnd.Next(1000, 2000));

                    PowerTrimRelCharacteristic.SetSimulatedValue(new double?[] { 4, 2 });
                    await Task.Delay(rnd.Next(1000, 2000));
                }
            }
        }

        /// <summary>
        /// Scripted-only: steps 0, 25, 12, 0, -12, -25 and starts over, so the value jumps from -25
        /// straight back to 0. In the steady mode the sweep supplies the absolute rudder angle.
        /// </summary>
        private async Task RudderAngleAbsSimulation()
        {
            if (simulationType == SimulationType.Random)
            {
                while (true)
                {
                    RudderAngleAbsCharacteristic.SetSimulatedValue(new double?[] { 0 });
                    await Task.Delay(rnd.Next(1000, 2000));

                    RudderAngleAbsCharacteristic.SetSimulatedValue(new double?[] { 25 });
                    await Task.Delay(rnd.Next(1000, 2000));

                    RudderAngleAbsCharacteristic.SetSimulatedValue(new double?[] { 12});
                    await Task.Delay(rnd.Next(1000, 2000));

                    RudderAngleAbsCharacteristic.SetSimulatedValue(new double?[] { 0 });
                    await Task.Delay(rnd.Next(1000, 2000));

                    RudderAngleAbsCharacteristic.SetSimulatedValue(new double?[] { -12 });
                    await Task.Delay(rnd.Next(1000, 2000));

                    RudderAngleAbsCharacteristic.SetSimulatedValue(new double?[] { -25 });
                    await Task.Delay(rnd.Next(1000, 2000));
                }
            }
        }

        /// <summary>
        /// Unlike the absolute rudder angle, this channel has its own steady loop and is not part
        /// of the sweep.
        /// </summary>
        private async Task RudderAngleRelSimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    RudderAngleRelCharacteristic.SetSimulatedValue(new double?[] { 20 });
                    // rnd.Next(20000) returns 0 to 19999, so this pause can be close to zero and
                    // the two steady values may alternate quickly or slowly.
                    await Task.Delay(rnd.Next(20000));

                    RudderAngleRelCharacteristic.SetSimulatedValue(new double?[] { 30, 30 });
                    await Task.Delay(rnd.Next(20000));

                    continue;
                }
                RudderAngleRelCharacteristic.SetSimulatedValue(new double?[] {0});
                await Task.Delay(rnd.Next(1000, 2000));

                RudderAngleRelCharacteristic.SetSimulatedValue(new double?[] { -2 });
                await Task.Delay(rnd.Next(1000, 2000));

                RudderAngleRelCharacteristic.SetSimulatedValue(new double?[] { 3 });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Steady mode re-sends two equal entries every 20 seconds; the scripted mode walks through
        /// five states, most of them with two different entries.
        /// </summary>
        private async Task BatteryVoltageSimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    BatteryVoltageCharacteristic.SetSimulatedValue(new double?[] { 13.8, 13.8 });
                    await Task.Delay(20000);
                    continue;
                }

                BatteryVoltageCharacteristic.SetSimulatedValue(new double?[] { 0 });
                await Task.Delay(rnd.Next(1000, 2000));
                BatteryVoltageCharacteristic.SetSimulatedValue(new double?[] { 12, 6 });
                await Task.Delay(rnd.Next(1000, 2000));
                BatteryVoltageCharacteristic.SetSimulatedValue(new double?[] { 11, 20 });
                await Task.Delay(rnd.Next(1000, 2000));
                BatteryVoltageCharacteristic.SetSimulatedValue(new double?[] { 25, 24 });
                await Task.Delay(rnd.Next(1000, 2000));
                BatteryVoltageCharacteristic.SetSimulatedValue(new double?[] { 16, 30 });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Scripted-only; in the steady mode boat speed comes from the sweep in
        /// EngineSpeedSimulation.
        /// </summary>
        private async Task BoatSpeedSimulation()
        {
            if (simulationType == SimulationType.Random)
            {
                // This null is replaced by 0 at once when the loop begins, before the first pause.
                BoatSpeedCharacteristic.SetSimulatedValue(new double?[] { null });
                while (true)
                {
                    BoatSpeedCharacteristic.SetSimulatedValue(new double?[] { 0 });
                    await Task.Delay(rnd.Next(1000, 2000));

                    BoatSpeedCharacteristic.SetSimulatedValue(new double?[] { 10 });
                    await Task.Delay(rnd.Next(1000, 2000));

                    BoatSpeedCharacteristic.SetSimulatedValue(new double?[] { null });
                    await Task.Delay(rnd.Next(1000, 2000));

                    BoatSpeedCharacteristic.SetSimulatedValue(new double?[] { 25 });
                    await Task.Delay(rnd.Next(1000, 2000));

                    BoatSpeedCharacteristic.SetSimulatedValue(new double?[] { 23 });
                    await Task.Delay(rnd.Next(1000, 2000));
                }
            }
        }

        /// <summary>
        /// Steady mode re-sends one constant every 20 seconds; the scripted mode cycles 0, 10, 15
        /// and a null entry.
        /// </summary>
        private async Task CurrentDepthSimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    CurrentDepthCharacteristic.SetSimulatedValue(new double?[] { 15 });
                    await Task.Delay(20000);
                    continue;
                }

                CurrentDepthCharacteristic.SetSimulatedValue(new double?[] { 0 });
                await Task.Delay(rnd.Next(1000, 2000));

                CurrentDepthCharacteristic.SetSimulatedValue(new double?[] { 10 });
                await Task.Delay(rnd.Next(1000, 2000));

                CurrentDepthCharacteristic.SetSimulatedValue(new double?[] { 15 });
                await Task.Delay(rnd.Next(1000, 2000));

                // A single null entry held for 1000–1999 ms before the sequence starts over.
                CurrentDepthCharacteristic.SetSimulatedValue(new double?[] { null });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Walks a closed list of latitude/longitude waypoints, adds a random offset to each, and
        /// sends the result as a two-entry array. The mode picks the list once on entry, so a later
        /// change of mode does not switch routes.
        /// </summary>
        private async Task PositionWGS84Simulation()
        {
            List<Coordinate> coordinates;

            // Steady mode uses a 26-point route.
            if (simulationType == SimulationType.Stable)
            {
                coordinates = new List<Coordinate>()
                {
                    new Coordinate(54.044574, 11.076965),
                    new Coordinate(54.17811, 11.14563),
                    new Coordinate(54.248779, 11.140137),
                    new Coordinate(54.344951, 11.239014),
                    new Coordinate(54.370559, 11.381836),

                    new Coordinate(54.514306, 11.277466),
                    new Coordinate(54.56211, 11.074219),
                    new Coordinate(54.517495, 10.980835),
                    new Coordinate(54.609857, 11.112671),
                    new Coordinate(54.63212, 11.282959),

                    new Coordinate(54.574848, 11.425781),
                    new Coordinate(54.546181, 11.535645),
                    new Coordinate(54.539808, 11.645508),
                    new Coordinate(54.514306, 11.766357),
                    new Coordinate(54.485597, 11.848755),

                    new Coordinate(54.453674, 11.920166),
                    new Coordinate(54.396151, 11.975098),
                    new Coordinate(54.328938, 11.980591),
                    new Coordinate(54.274447, 12.002563),
                    new Coordinate(54.226306, 11.953125),

                    new Coordinate(54.199102, 11.865234),
                    new Coordinate(54.202316, 11.694946),
                    new Coordinate(54.150874, 11.552124),
                    new Coordinate(54.089704, 11.508179),
                    new Coordinate(54.063922, 11.420288),

                    new Coordinate(54.057473, 11.293945)
                };
            }
            else
            {
                // Scripted mode uses a five-point route.
                coordinates = new List<Coordinate>()
                {
                    new Coordinate(-27.861809, 153.334969),
                    new Coordinate(-27.862426, 153.338960),
                    new Coordinate(-27.865276, 153.337528),
                    new Coordinate(-27.867815, 153.348741),
                    new Coordinate(-27.861588, 153.339742),
                };
            }

            // Position in the waypoint list; it always stays within 0 to Count - 1.
            int index = 0;
            while (true)
            {
                // Reads the current waypoint, then advances the index.
                Coordinate c = coordinates[index++];
                // Wraps the index back to the start. With five waypoints: after reading index 4 it
                // becomes 5, and 5 % 5 gives 0.
                index = index % coordinates.Count;

                // NextDouble is in [0, 1), so NextDouble * 2 - 1 is in [-1, 1) and each offset is
                // in [-50, 50). The north and east offsets are drawn independently on every pass,
                // so repeated visits to a waypoint do not land on the same spot.
                double distanceToNorth = 50 * (rnd.NextDouble() * 2 - 1);
                double distanceToEast = 50 * (rnd.NextDouble() * 2 - 1);
                // The offsets and the waypoint are combined by Coordinate.AddDistanceToCoordinate,
                // and only the shifted point is sent; the waypoint list itself is left unchanged.
                Coordinate currentPos = Coordinate.AddDistanceToCoordinate(c, distanceToNorth, distanceToEast);

                // Latitude goes first and longitude second.
                PositionWGS84Characteristic.SetSimulatedValue(new double?[]{currentPos.Latitude, currentPos.Longitude});
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Has no loop: it sets a single null entry once during construction and finishes, and no
        /// other method in this class writes to the heading characteristic.
        /// </summary>
        private async Task HeadingSimulation()
        {
                HeadingCharacteristic.SetSimulatedValue(new double?[] { null });
            
        }

        /// <summary>
        /// Steady mode re-sends two equal entries every 20 seconds; the scripted mode uses shorter
        /// pauses of 500–999 ms than the other scripted loops.
        /// </summary>
        private async Task EngineHoursSimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    EngineHoursCharacteristic.SetSimulatedValue(new double?[] { 100, 100 });
                    await Task.Delay(20000);
                    continue;
                }
                EngineHoursCharacteristic.SetSimulatedValue(new double?[] { 100, 200 });
                // Random.Next(500, 1000) returns 500 to 999 milliseconds.
                await Task.Delay(rnd.Next(500, 1000));
                EngineHoursCharacteristic.SetSimulatedValue(new double?[] { 40000, 50000 });
                await Task.Delay(rnd.Next(500, 1000));
                EngineHoursCharacteristic.SetSimulatedValue(new double?[] { null, 20000 });
                await Task.Delay(rnd.Next(500, 1000));
                EngineHoursCharacteristic.SetSimulatedValue(new double?[] { 400, null });
            }
        }

        /// <summary>
        /// Steady mode re-sends one small constant every 20 seconds; the scripted mode cycles
        /// through three states with one or two entries.
        /// </summary>
        private async Task FuelEconomySimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    FuelEconomyCharacteristic.SetSimulatedValue(new double?[] { 0.13 });
                    await Task.Delay(20000);
                    continue;
                }

                FuelEconomyCharacteristic.SetSimulatedValue(new double?[] { 0 });
                await Task.Delay(rnd.Next(1000, 2000));
                FuelEconomyCharacteristic.SetSimulatedValue(new double?[] { 2, 3});
                await Task.Delay(rnd.Next(1000, 2000));
                FuelEconomyCharacteristic.SetSimulatedValue(new double?[] { 20, 100 });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Steady mode sends one constant every 20 seconds; the scripted mode moves from a single
        /// zero to two entries and then to an array whose second entry is null.
        /// </summary>
        private async Task DistanceToEmptySimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    DistanceToEmptyCharacteristic.SetSimulatedValue(new double?[] { 250 });
                    await Task.Delay(20000);
                    continue;
                }
                
                DistanceToEmptyCharacteristic.SetSimulatedValue(new double?[] { 0 });
                await Task.Delay(rnd.Next(1000, 2000));
                DistanceToEmptyCharacteristic.SetSimulatedValue(new double?[] { 1000, 2000 });
                await Task.Delay(rnd.Next(1000, 2000));
                DistanceToEmptyCharacteristic.SetSimulatedValue(new double?[] { 4000, null });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Same structure as distance to empty: one steady constant every 20 seconds, otherwise
        /// four scripted states held for 1000–1999 ms each.
        /// </summary>
        private async Task TripDistanceSimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    TripDistanceCharacteristic.SetSimulatedValue(new double?[] { 1000 });
                    await Task.Delay(20000);
                    continue;
                }
                TripDistanceCharacteristic.SetSimulatedValue(new double?[] { 0 });
                await Task.Delay(rnd.Next(1000, 2000));
                TripDistanceCharacteristic.SetSimulatedValue(new double?[] { 1000, 2000});
                await Task.Delay(rnd.Next(1000, 2000));
                TripDistanceCharacteristic.SetSimulatedValue(new double?[] { 3000, null });
                await Task.Delay(rnd.Next(1000, 2000));
                TripDistanceCharacteristic.SetSimulatedValue(new double?[] { 3000, null });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Steady mode sends one constant every 20 seconds; the scripted mode ends each round with
        /// a null first entry.
        /// </summary>
        private async Task FuelUsedSimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    FuelUsedCharacteristic.SetSimulatedValue(new double?[] { 50 });
                    await Task.Delay(20000);
                    continue;
                }
                FuelUsedCharacteristic.SetSimulatedValue(new double?[] { 0 });
                await Task.Delay(rnd.Next(1000, 2000));
                FuelUsedCharacteristic.SetSimulatedValue(new double?[] { 100, 200 });
                await Task.Delay(rnd.Next(1000, 2000));
                FuelUsedCharacteristic.SetSimulatedValue(new double?[] { null, 500 });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// The scripted sequence covers a single entry, two entries, and nulls in the first, second
        /// and both positions.
        /// </summary>
        private async Task TimeToEmptyFuelSimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    TimeToEmptyFuelCharacteristic.SetSimulatedValue(new double?[] { 23 });
                    await Task.Delay(20000);
                    continue;
                }
                TimeToEmptyFuelCharacteristic.SetSimulatedValue(new double?[] { 11 });
                await Task.Delay(rnd.Next(1000, 2000));
                TimeToEmptyFuelCharacteristic.SetSimulatedValue(new double?[] { 11, 21 });
                await Task.Delay(rnd.Next(1000, 2000));
                TimeToEmptyFuelCharacteristic.SetSimulatedValue(new double?[] { null, 40 });
                await Task.Delay(rnd.Next(1000, 2000));
                TimeToEmptyFuelCharacteristic.SetSimulatedValue(new double?[] { 50, null });
                await Task.Delay(rnd.Next(1000, 2000));
                // Both entries null before the sequence starts over at 11.
                TimeToEmptyFuelCharacteristic.SetSimulatedValue(new double?[] { null, null });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Steady mode re-sends one constant every 20 seconds; the scripted mode cycles 0, 1 and a
        /// two-entry state.
        /// </summary>
        private async Task AverageFuelEconomySimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    AverageFuelEconomyCharacteristic.SetSimulatedValue(new double?[] { 0.19 });
                    await Task.Delay(20000);
                    continue;
                }
                AverageFuelEconomyCharacteristic.SetSimulatedValue(new double?[] { 0 });
                await Task.Delay(rnd.Next(1000, 2000));
                AverageFuelEconomyCharacteristic.SetSimulatedValue(new double?[] { 1 });
                await Task.Delay(rnd.Next(1000, 2000));
                AverageFuelEconomyCharacteristic.SetSimulatedValue(new double?[] { 2, 30 });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Scripted-only; in the steady mode fuel rate comes from the sweep in
        /// EngineSpeedSimulation, so this method returns at once.
        /// </summary>
        private async Task FuelRateSimulation()
        {
            if (simulationType == SimulationType.Random)
            {
                while(true)
                {
                    FuelRateCharacteristic.SetSimulatedValue(new double?[] { 0 });
                    await Task.Delay(rnd.Next(1000, 2000));
                    FuelRateCharacteristic.SetSimulatedValue(new double?[] { 0, 200 });
                    await Task.Delay(rnd.Next(1000, 2000));
                    FuelRateCharacteristic.SetSimulatedValue(new double?[] { 100, 200 });
                    await Task.Delay(rnd.Next(1000, 2000));
                }
            }
        }

        /// <summary>
        /// Steady mode re-sends two equal entries every 20 seconds; the scripted mode cycles
        /// through three states of one or two entries.
        /// </summary>
        private async Task AverageFuelRateSimulation()
        {
            while (true)
            {
                if (simulationType == SimulationType.Stable)
                {
                    AverageFuelRateCharacteristic.SetSimulatedValue(new double?[] { 89, 89 });
                    await Task.Delay(20000);
                    continue;
                }
                AverageFuelRateCharacteristic.SetSimulatedValue(new double?[] { 0 });
                await Task.Delay(rnd.Next(1000, 2000));
                AverageFuelRateCharacteristic.SetSimulatedValue(new double?[] { 0, 300 });
                await Task.Delay(rnd.Next(1000, 2000));
                AverageFuelRateCharacteristic.SetSimulatedValue(new double?[] { 200, 500 });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Runs the same way in both modes: three one-entry values, each held for 1000–1999 ms.
        /// </summary>
        private async Task StdDevResolutionSimulation()
        {
            while (true)
            {
                StdDevResolutionCharacteristic.SetSimulatedValue(new double?[] { 20 });
                await Task.Delay(rnd.Next(1000, 2000));
                StdDevResolutionCharacteristic.SetSimulatedValue(new double?[] { 0.5 });
                await Task.Delay(rnd.Next(1000, 2000));
                StdDevResolutionCharacteristic.SetSimulatedValue(new double?[] { 0.2 });
                await Task.Delay(rnd.Next(1000, 2000));
            }
        }

        /// <summary>
        /// Adds each of the 24 mock characteristic fields to AllCharacteristics in alphabetical
        /// order of field name. The list gets the same instances the simulation methods write to,
        /// and calling this twice would add each of them twice.
        /// </summary>
        private void addCharacteristicsToService()
        {
            AllCharacteristics.Add(AverageFuelEconomyCharacteristic);
            AllCharacteristics.Add(AverageFuelRateCharacteristic);
            AllCharacteristics.Add(BatteryVoltageCharacteristic);
            AllCharacteristics.Add(BoatSpeedCharacteristic);
            AllCharacteristics.Add(CurrentDepthCharacteristic);
            AllCharacteristics.Add(DistanceToEmptyCharacteristic);
            AllCharacteristics.Add(DongleStatusCharacteristic);
            AllCharacteristics.Add(EngineCoolantTemperatureCharacteristic);
            AllCharacteristics.Add(EngineHoursCharacteristic);
            AllCharacteristics.Add(EngineOilPressureCharacteristic);
            AllCharacteristics.Add(EngineSpeedCharacteristic);
            AllCharacteristics.Add(FuelEconomyCharacteristic);
            AllCharacteristics.Add(FuelLevelCharacteristic);
            AllCharacteristics.Add(FuelRateCharacteristic);
            AllCharacteristics.Add(FuelUsedCharacteristic);
            AllCharacteristics.Add(HeadingCharacteristic);
            AllCharacteristics.Add(PositionWGS84Characteristic);
            AllCharacteristics.Add(PowerTrimAngleCharacteristic);
            AllCharacteristics.Add(PowerTrimRelCharacteristic);
            AllCharacteristics.Add(RudderAngleAbsCharacteristic);
            AllCharacteristics.Add(RudderAngleRelCharacteristic);
            AllCharacteristics.Add(StdDevResolutionCharacteristic);
            AllCharacteristics.Add(TimeToEmptyFuelCharacteristic);
            AllCharacteristics.Add(TripDistanceCharacteristic);
        }

        /// <summary>
        /// Starts all 24 simulation methods one after another and discards their tasks, so none is
        /// awaited and the method itself completes without ever awaiting.
        /// </summary>
        private async Task RunSimulation()
        {
            // Each call runs until its first await (or to its end, for the methods that return at
            // once) before the next one starts, so the first value of most characteristics is set
            // in this order.
            _ = AverageFuelEconomySimulation();
            _ = AverageFuelRateSimulation();
            _ = BatteryVoltageSimulation();
            _ = BoatSpeedSimulation();
            _ = CurrentDepthSimulation();
            _ = DistanceToEmptySimulation();
            _ = DongleStatusSimulation();
            _ = EngineCoolantTemperatureSimulation();
            _ = EngineHoursSimulation();
            _ = EngineOilPressureSimulation();
            _ = EngineSpeedSimulation();
            _ = FuelEconomySimulation();
            _ = FuelLevelSimulation();
            _ = FuelRateSimulation();
            _ = FuelUsedSimulation();
            _ = HeadingSimulation();
            _ = PositionWGS84Simulation();
            _ = PowerTrimAngleSimulation();
            _ = PowerTrimRelSimulation();
            _ = RudderAngleAbsSimulation();
            _ = RudderAngleRelSimulation();
            _ = StdDevResolutionSimulation();
            _ = TimeToEmptyFuelSimulation();
            _ = TripDistanceSimulation();
        }
    }
}
