namespace StateMachine
{
    /// <summary>
    /// Anything that wants to use state machine logic will need an instance of this.
    /// </summary>
    public class StateAgent
    {
        #region Private members

        private StateMachine _fsm;

        #endregion

        #region Constructor

        public StateAgent()
        {
            // Every agent owns its own machine created with no state, so CurrentState is null
            // until the first ChangeState call.
            _fsm = new StateMachine();
        }

        #endregion

        #region Public methods

        public StateMachine fsm { get { return _fsm; } }
        public IState CurrentState { get { return _fsm.CurrentState; } }

        #endregion
    }
}
