/*
 * Tests the state machine both alone and through StateAgent, using states that log every Enter,
 * Exit and Update into a shared list so the order of calls can be asserted. The tests cover
 * switching, stepping back and on, a machine with no state, and whether agents share a machine.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using StateMachine;
using Xunit;

namespace Poesysteme.Tests
{
    public class StateMachineTests
    {
        /// <summary>
        /// All times are zero; the logged states ignore the time, so one shared value serves every
        /// Update.
        /// </summary>
        private static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero);

        /// <summary>
        /// Writes each call it gets into a shared log.
        /// </summary>
        private class LoggedState : IState
        {
            private readonly string name;
            private readonly List<string> log;

            public LoggedState(string name, List<string> log)
            {
                this.name = name;
                this.log = log;
            }

            public void Enter() { log.Add(name + " enter"); }

            public void Exit() { log.Add(name + " exit"); }

            public void Update(GameTime gameTime) { log.Add(name + " update"); }
        }

        [Fact]
        public void ChangingStateLeavesTheOldOneThenEntersTheNewAndCanGoBackOrOn()
        {
            List<string> log = new List<string>();
            IState first = new LoggedState("first", log);
            IState second = new LoggedState("second", log);
            // Taken from a new agent's fsm field, so the agent's own machine is the one exercised.
            StateMachine.StateMachine fsm = new StateAgent().fsm;

            fsm.ChangeState(first);
            fsm.ChangeState(second);
            fsm.Update(frame);
            Assert.Equal(new[] { "first enter", "first exit", "second enter", "second update" }, log);

            // Going back twice lands on second again: each step back swaps the current and
            // previous states rather than walking a history.
            fsm.GoToPreviousState();
            Assert.Same(first, fsm.CurrentState);
            fsm.GoToPreviousState();
            Assert.Same(second, fsm.CurrentState);
            // NextState is set by hand before GoToNextState uses it.
            fsm.NextState = first;
            fsm.GoToNextState();
            Assert.Same(first, fsm.CurrentState);
        }

        [Fact]
        public void WithNoStateUpdateDoesNothingAndGoingToAnUnsetStateThrowsAndKeepsTheCurrentOne()
        {
            StateMachine.StateMachine fsm = new StateMachine.StateMachine();
            // Update with no current state must not throw.
            fsm.Update(frame);

            List<string> log = new List<string>();
            IState only = new LoggedState("only", log);
            fsm.ChangeState(only);
            // Only one state has been entered, so there is no previous or next state, and both
            // moves are expected to throw.
            Assert.Throws<ArgumentNullException>(() => fsm.GoToPreviousState());
            Assert.Throws<ArgumentNullException>(() => fsm.GoToNextState());
            fsm.Update(frame);
            Assert.Same(only, fsm.CurrentState);
            // The log shows the failed moves called neither Exit nor Enter.
            Assert.Equal(new[] { "only enter", "only update" }, log);
        }

        [Fact]
        public void EachAgentHasItsOwnMachine()
        {
            StateAgent one = new StateAgent();
            StateAgent other = new StateAgent();
            IState state = new LoggedState("state", new List<string>());

            one.fsm.ChangeState(state);

            Assert.Same(state, one.CurrentState);
            // Changing one agent's state leaves the other agent's current state null.
            Assert.Null(other.CurrentState);
        }
    }
}
