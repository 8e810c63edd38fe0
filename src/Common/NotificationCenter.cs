/*
 * Routes named notifications to components by reflection. DefaultCenter keeps one static observer
 * list per name. PostNotification wraps the sender, name and data in a Notification and hands each
 * live observer to Dispatch. Dispatch finds a method with the notification's name on the
 * observer's type or its base types and invokes it. An observer stays registered until it is
 * removed, or until it is destroyed and its name is next posted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace NotificationCenter
{
    /// <summary>
    /// What a posted notification carries to its observers.
    /// </summary>
    public class Notification
    {
        public Component sender;
        public string name;
        public Hashtable data;

        public Notification(Component sender, string name, Hashtable data)
        {
            this.sender = sender;
            this.name = name;
            this.data = data;
        }
    }

    /// <summary>
    /// Observers register a component under a notification name; posting calls that component's
    /// method of the same name (public or private), taking no parameter or one Notification.
    /// </summary>
    public static class DefaultCenter
    {
        private const BindingFlags MethodFlags =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<string, List<Component>> _observers = new Dictionary<string, List<Component>>();

        public static void AddObserver(Component observer, string name)
        {
            List<Component> list;
            if (!_observers.TryGetValue(name, out list))
            {
                list = new List<Component>();
                _observers.Add(name, list);
            }
            // Registering the same component twice keeps one entry, so one post calls it once.
            if (!list.Exists(o => ReferenceEquals(o, observer)))
            {
                list.Add(observer);
            }
        }

        /// <summary>
        /// An unknown name does nothing; emptied lists stay in the dictionary.
        /// </summary>
        public static void RemoveObserver(Component observer, string name)
        {
            List<Component> list;
            if (_observers.TryGetValue(name, out list))
            {
                list.RemoveAll(o => ReferenceEquals(o, observer));
            }
        }

        public static void PostNotification(Component sender, string name)
        {
            PostNotification(sender, name, null);
        }

        public static void PostNotification(Component sender, string name, Hashtable data)
        {
            List<Component> list;
            if (!_observers.TryGetValue(name, out list))
            {
                // Posting a name nobody observes is silently ignored.
                return;
            }
            var notification = new Notification(sender, name, data);
            // Handlers may add or remove observers, so dispatch works on a copy.
            foreach (var observer in list.ToArray())
            {
                // Unity reports a destroyed component as null; it is pruned from the list here.
                if (observer == null)
                {
                    list.RemoveAll(o => ReferenceEquals(o, observer));
                    continue;
                }
                // Skips an observer that an earlier handler in this same post removed.
                if (!list.Exists(o => ReferenceEquals(o, observer)))
                {
                    continue;
                }
                Dispatch(observer, notification);
            }
        }

        private static void Dispatch(Component observer, Notification notification)
        {
            MethodInfo method = null;
            // Each level is searched with DeclaredOnly, from the most derived type upward, so a
            // subclass method hides a base one and the search stops at the first level with a
            // match.
            for (var type = observer.GetType(); type != null && method == null; type = type.BaseType)
            {
                foreach (var m in type.GetMethods(MethodFlags))
                {
                    if (m.Name != notification.name)
                    {
                        continue;
                    }
                    var parameters = m.GetParameters();
                    // A one-Notification overload wins over a parameterless one at the same level,
                    // for example OnScore(Notification) over OnScore(); methods taking other
                    // parameters are ignored.
                    if (parameters.Length == 1 && parameters[0].ParameterType == typeof(Notification))
                    {
                        method = m;
                        break;
                    }
                    if (parameters.Length == 0 && method == null)
                    {
                        method = m;
                    }
                }
            }
            if (method == null)
            {
                // A missing receiver only logs, and the remaining observers are still called.
                Debug.LogError("Notification " + notification.name + " has no receiver on " + observer.GetType().Name);
                return;
            }
            try
            {
                method.Invoke(observer, method.GetParameters().Length == 1 ? new object[] { notification } : null);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the handler's own exception with its original stack trace; it leaves
                // PostNotification, so later observers in this post are not called.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
