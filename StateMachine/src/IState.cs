/*
 * States implement this contract; switching state calls Exit on the old state, then Enter on the
 * new one.
 */
using Microsoft.Xna.Framework;

namespace StateMachine
{
    public interface IState
    {
        void Enter();
        void Exit();
        void Update(GameTime gameTime);
    }
}
