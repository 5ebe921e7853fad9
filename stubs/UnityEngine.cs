// Substituto do motor Unity (UnityEngine, UnityEngine.UI e UnityEngine.Events): nao e o motor.
// Faz so a parte dele que os scripts e o ponto de partida chamam: hierarquia de objetos, componentes,
// Instantiate, Awake, corrotinas num relogio proprio e audio sem som. Nada de renderizacao nem entrada.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        // Clona a hierarquia do original sob o pai e acorda o clone, como o Unity faz
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            Dictionary<object, object> clones = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneHierarchy(original, clones);

            // Every field is copied, including private and unserialized ones and listeners added
            // at run time, unlike Unity, which copies only serialized data.
            foreach (KeyValuePair<object, object> pair in clones)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, clones);
                }
            }

            clone.transform.parent = parent;
            clone.Wake();
            return clone;
        }

        // Tira o objeto do pai, e com isso da cena
        public static void Destroy(Object obj)
        {
            // Only a GameObject is detached and nothing is torn down; a component passed here
            // stays. Unity destroys either kind at the end of the frame.
            if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
            }
        }

        // Cria os objetos e componentes do clone, guardando qual clone corresponde a cada original
        private static GameObject CloneHierarchy(GameObject original, Dictionary<object, object> clones)
        {
            GameObject clone = new GameObject(original.name);
            clone.active = original.active;
            clones[original] = clone;
            clones[original.transform] = clone.transform;

            foreach (Component component in original.components)
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType());
                clone.components.Add(copy);
                clones[component] = copy;
            }

            foreach (Transform child in original.transform.children)
            {
                CloneHierarchy(child.gameObject, clones).transform.parent = clone.transform;
            }

            return clone;
        }

        // Copia os campos, apontando as referencias da hierarquia original para os clones
        private static object CopyFields(object original, object clone, Dictionary<object, object> clones)
        {
            for (Type type = original.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(clone, CloneValue(field.GetValue(original), clones));
                }
            }

            return clone;
        }

        private static object CloneValue(object value, Dictionary<object, object> clones)
        {
            if (value != null && clones.TryGetValue(value, out object clone))
            {
                return clone;
            }

            // um evento e copiado com os ouvintes apontando para os componentes do clone
            if (value is UnityEventBase)
            {
                return CopyFields(value, Activator.CreateInstance(value.GetType()), clones);
            }

            if (value is Delegate call)
            {
                return Delegate.Combine(call.GetInvocationList()
                    .Select(d => d.Target != null && clones.TryGetValue(d.Target, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d)
                    .ToArray());
            }

            return value;
        }
    }

    public class GameObject : Object
    {
        private static readonly HashSet<Component> awoken = new HashSet<Component>();
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public Transform transform { get; }
        public bool activeSelf => active;

        // Ao ativar, acorda os componentes que ainda nao acordaram, como o Unity
        public void SetActive(bool value)
        {
            active = value;
            if (value)
            {
                Wake();
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Procura no proprio objeto e depois nos filhos ativos, em profundidade
        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when the object is inactive, unlike
            // Unity, which by default skips inactive objects.
            T found = GetComponent<T>();

            for (int i = 0; found == null && i < transform.children.Count; i++)
            {
                if (transform.children[i].gameObject.active)
                {
                    found = transform.children[i].gameObject.GetComponentInChildren<T>();
                }
            }

            return found;
        }

        // Chama o Awake, uma vez so, dos componentes deste objeto e dos filhos, se estiver ativo na hierarquia
        public void Wake()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.active)
                {
                    return;
                }
            }

            foreach (Component component in components.ToList())
            {
                MethodInfo awake = component.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (awoken.Add(component) && awake != null)
                {
                    awake.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
            }

            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Wake();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        public readonly List<Transform> children = new List<Transform>();

        // Trocar o pai tira o objeto dos filhos do pai antigo e o poe nos do novo
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        // Roda a corrotina ate o primeiro yield; Time.Step a retoma nos quadros seguintes
        public void StartCoroutine(IEnumerator routine)
        {
            Time.Resume(routine);
        }
    }

    // Relogio do substituto: o ponto de partida o avanca em tempo real, os testes sem esperar
    public static class Time
    {
        // corrotinas em andamento, com o tempo em que cada uma deve ser retomada
        private static readonly List<(IEnumerator routine, float resumeAt)> routines = new List<(IEnumerator routine, float resumeAt)>();

        public static float time { get; private set; }

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                routines.Add((routine, wait == null ? time : time + wait.seconds));
            }
        }

        // Avanca um quadro e retoma as corrotinas cuja espera acabou; diz se alguma ainda esta rodando
        public static bool Step(float deltaTime)
        {
            time += deltaTime;

            foreach (var waiting in routines.Where(r => r.resumeAt <= time).ToList())
            {
                routines.Remove(waiting);
                Resume(waiting.routine);
            }

            return routines.Count > 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Clipe sem amostras: so o nome e a duracao em segundos
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    // Fonte de audio sem som: toca enquanto a duracao do clipe nao passou no relogio
    public class AudioSource : Component
    {
        private float endTime;

        public AudioClip clip { get; set; }
        public bool isPlaying => Time.time < endTime;

        public void Play()
        {
            endTime = clip == null ? 0 : Time.time + clip.length;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// persistentDataPath can be set here, unlike Unity, where it is read-only.
    /// </summary>
    public static class Application
    {
        // pasta de dados do programa; um teste pode aponta-la para outro lugar
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DigitSpan");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call)
        {
            calls += call;
        }

        public void Invoke(T0 arg0)
        {
            calls?.Invoke(arg0);
        }
    }
}
