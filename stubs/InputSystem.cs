// Stand-in for Unity's Input System, written for this project: a PlayerInput sends its actions as
// "On<Action>" messages to the scripts on its object, in the next frame.
namespace UnityEngine.InputSystem
{
    public class PlayerInput : Behaviour
    {
        public void Send(string action, Vector2 value = default)
        {
            Engine.Later(() => Engine.Send(gameObject, "On" + action, new InputValue(value)));
        }
    }

    public class InputValue
    {
        private readonly object value;

        public InputValue(object value)
        {
            this.value = value;
        }

        public T Get<T>() where T : struct => (T)value;
    }
}
