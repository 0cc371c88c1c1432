// Stand-in for the Unity engine: UnityEvents, and the editor's tool that wires them as the inspector does.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private readonly List<(Delegate call, object[] arguments)> _calls = new List<(Delegate, object[])>();

        internal void AddCall(Delegate call, object[] arguments)
        {
            _calls.Add((call, arguments));
        }

        protected void InvokeCalls(object[] arguments)
        {
            foreach (var (call, fixedArguments) in _calls.ToList())
            {
                call.DynamicInvoke(fixedArguments ?? arguments);
            }
        }

        // Each copy has its own event; a call on an object inside the copied tree goes to its copy.
        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var (call, arguments) in _calls)
            {
                var target = call.Target is Object o && map.TryGetValue(o, out var mapped) ? Delegate.CreateDelegate(call.GetType(), mapped, call.Method) : call;
                copy.AddCall(target, arguments);
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call, null);
        }

        public void Invoke()
        {
            InvokeCalls(new object[0]);
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call, null);
        }

        public void Invoke(T0 arg0)
        {
            InvokeCalls(new object[] { arg0 });
        }
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        // A persistent call with a fixed bool argument, as the inspector sets it.
        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument)
        {
            unityEvent.AddCall(call, new object[] { argument });
        }
    }
}
