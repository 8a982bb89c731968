/*
 * Drives a console run of a state machine through two states whose Enter, Exit and Update only
 * print their own names, so the output shows the order in which the machine calls them. A fresh
 * StateAgent is first checked for having no state. Its fsm then takes ChangeState twice, Update
 * once, GoToPreviousState twice, and GoToNextState after NextState is set. A printed line before
 * each step says what that step should show, and the last two lines print comparisons as True or
 * False.
 */
using System;
using Microsoft.Xna.Framework;

namespace StateMachine.Example
{
    /// <summary>
    /// Shows, by printing, what the state machine does with the two states of a sleeper.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The two states differ only in the name they print.
        /// </summary>
        private class Sleeping : IState
        {
            public void Enter() { Console.WriteLine("    Sleeping.Enter"); }

            public void Exit() { Console.WriteLine("    Sleeping.Exit"); }

            public void Update(GameTime gameTime) { Console.WriteLine("    Sleeping.Update at " + gameTime.TotalGameTime.TotalSeconds + " s"); }
        }

        private class Awake : IState
        {
            public void Enter() { Console.WriteLine("    Awake.Enter"); }

            public void Exit() { Console.WriteLine("    Awake.Exit"); }

            public void Update(GameTime gameTime) { Console.WriteLine("    Awake.Update at " + gameTime.TotalGameTime.TotalSeconds + " s"); }
        }

        public static void Main(string[] args)
        {
            IState sleeping = new Sleeping();
            IState awake = new Awake();
            TimeSpan second = TimeSpan.FromSeconds(1);

            StateAgent sleeper = new StateAgent();
            Console.WriteLine("A new agent has no state: " + (sleeper.CurrentState == null));
            StateMachine fsm = sleeper.fsm;

            Console.WriteLine("ChangeState(sleeping) enters it:");
            fsm.ChangeState(sleeping);
            Console.WriteLine("ChangeState(awake) leaves the old state, then enters the new:");
            fsm.ChangeState(awake);
            Console.WriteLine("Update reaches the current state only:");
            // All four spans are one second, so the state's Update prints 1 for
            // TotalGameTime.TotalSeconds.
            fsm.Update(new GameTime(second, second, second, second));
            Console.WriteLine("GoToPreviousState goes back:");
            fsm.GoToPreviousState();
            Console.WriteLine("and, called again, toggles:");
            fsm.GoToPreviousState();
            Console.WriteLine("GoToNextState goes to NextState, here sleeping:");
            fsm.NextState = sleeping;
            fsm.GoToNextState();
            Console.WriteLine("The agent is sleeping: " + (sleeper.CurrentState == sleeping));
            Console.WriteLine("Each agent owns its machine: " + (new StateAgent().fsm != sleeper.fsm));
        }
    }
}
