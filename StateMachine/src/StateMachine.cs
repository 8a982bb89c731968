using System;
using Microsoft.Xna.Framework;

namespace StateMachine
{
    /// <summary>
    /// Contains logic relating to a finite state machine (FSM)
    /// </summary>
    public class StateMachine
    {
        #region Private members

        private IState currentState;
        private IState previousState;
        private IState nextState;

        #endregion

        #region Constructors

        public StateMachine(IState initialState)
        {
            currentState = initialState;
            previousState = null;
            nextState = null;
        }

        public StateMachine()
        {
            currentState = null;
            previousState = null;
            nextState = null;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Updates the current state of the state machine
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // No state yet means a frame does nothing.
            if (currentState != null)
            {
                currentState.Update(gameTime);
            }
        }

        /// <summary>
        /// Changes the state the state machine is in
        /// </summary>
        public void ChangeState(IState state)
        {
            // A null state, which GoToNextState and GoToPreviousState pass while those slots are
            // unset, is refused before the current state is left, so the machine keeps its state.
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            if (currentState != null)
            {
                currentState.Exit();
            }

            // Saved before the swap so GoToPreviousState can return; going back records the state
            // being left, so two calls toggle between states.
            previousState = currentState;

            // Set the new current state
            currentState = state;

            // Enter runs after Exit and after previousState is recorded.
            currentState.Enter();
        }

        public void GoToNextState()
        {
            // nextState is left set after the switch, so repeated calls re-enter the same state.
            ChangeState(nextState);
        }

        public void GoToPreviousState()
        {
            ChangeState(previousState);
        }

        public IState CurrentState { get { return currentState; } }
        public IState PreviousState
        {
            get { return previousState; }
            set { previousState = value; }
        }
        public IState NextState
        {
            get { return nextState; }
            set { nextState = value; }
        }

        #endregion
    }
}
