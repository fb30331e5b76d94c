/*
 * Exercises StateMachine with two states that hand over to each other, a counter on state2 that
 * ends the run, and a timer that sends an interrupt leading to a shutdown state. Update advances
 * the machine each frame, while the timer's callback sends the interrupt.
 */
using UnityEngine;
using System.Timers;

/// <summary>
/// A test of using a state machine to advance between a two-state cycle where
/// an interrupt sets the machine off course under a timed event.
/// 
/// Expected Behaviors:
/// 1) The machine cycles between state1 and state2 once more than 300 time units have passed.
/// 2) After a timed event (8500 ms), the machine receives the interrupt signal "10000001"
/// and shuts down.
/// </summary>
public class StateMachineTest : MonoBehaviour {

    private StateMachine machine;
    private State state1, state2, shutDown;

    private const string killToken = "10000001";
    private Timer timerKill;

    void Start() {

        // Instantiate the states
        state1 = new State();
        state2 = new State();
        shutDown = new State();

        // Instantiate the state machine
        machine = new StateMachine();

        Debug.Log("Initializing state machine");

        // State1 callbacks
        state1.onEnter = () => { Debug.Log("State1 enter"); };
        // Elapsed time is measured from the state's entry, so each state stays for 300 before switching.
        state1.onAdvance = (time) => { 
            if (time > 300) {
                return state2;
            }
            // If time > 300, goto state2 otherwise falls through and stays in state1
            return null;
        };
        state1.onExit = () => { Debug.Log("State1 exit"); };
        // Interrupt callback
        state1.onInterrupt = (kill) => {
            return commonKill(killToken, shutDown);
        };

        // State2 callbacks, 
        // Allow for 3 ping-pongs between states 1 and 2, then stop machine.
        state2.passes = 4;
        // Decremented on each entry: starting from 4, the fourth entry leaves 0, and the next
        // Advance stops the machine.
        state2.onEnter = () => { state2.passes--; Debug.Log("State2 enter: " + state2.passes); };
        state2.onAdvance = (time) => {
            if (state2.passes < 1) {
                stopMachine();
                return null;
            } else if (time > 300) {
                return state1;
            }
            return state2;
        };
        state2.onExit = () => { Debug.Log("State2 exit"); };
        // Interrupt callback
        state2.onInterrupt = (kill) => {
            return commonKill(killToken, shutDown);
        };

        // Shutdown callback, just stops everything.
        shutDown.onEnter = stopMachine;

        // Start the machine on state1.
        machine.Start(state1);

        // After some amount of time, send interrupt.
        timerKill = new Timer(8500);

        // Add the timer event.

        timerKill.Elapsed += new ElapsedEventHandler(onTimerKill);

        timerKill.Enabled = true;

    }

    /// <summary>
    /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so this interrupt runs outside
    /// Unity's main thread, alongside Update.
    /// </summary>
    void onTimerKill(System.Object source, ElapsedEventArgs e)
    {
        machine.SendInterrupt(killToken);
    }

    void Update() {
        machine.Advance();
    }

    // The interrupt function common to multiple states.
    public IState commonKill(string interrupt, IState shutdown)
    {
        if (interrupt == killToken)
        {
            Debug.Log("Interrupt received. Shutting down the machine.");
            return shutDown;
        }
        // No kill token, do nothing.
        else
        {
            return null;
        }
    }

    // Common stop function for machine shutdown.
    private void stopMachine()
    {
        Debug.Log("Stopping machine.");
        timerKill.Stop();
        // machine.Stop exits the current state and clears it; when reached through shutDown's
        // onEnter, currentState has just become shutDown and ends up null, so later Advance calls
        // do nothing.
        machine.Stop();
    }
}
