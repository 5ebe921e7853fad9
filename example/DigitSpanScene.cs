/*
 * Builds in memory the objects, components and serialized references that a Unity scene would load
 * for the digit span test, then replays typed commands as the matching button clicks and field
 * edits. It also renders the visible hierarchy as indented text. Build creates the three canvases,
 * the manager components and a detached TaskSelector template, then fills each component's fields
 * by position through SetFields. Only after that does it wake the active objects, so every Awake
 * already sees its references. Command and Screen both walk the hierarchy with Shown, which skips
 * anything inactive, so a command can only reach a field that Screen would also print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// A cena do teste e o prefab TaskSelector, montados como o Unity os carregaria, e os cliques dos botoes
public class DigitSpanScene
{
    /// <summary>
    /// Screen prints the canvases in this array's order: main menu, then configuration, then test.
    /// </summary>
    public GameObject[] canvases;
    public UiManager uiManager;
    public TestManager testManager;
    public TaskListManager taskListManager;
    /// <summary>
    /// Kept on the scene so callers can read which clip was last assigned; the tests report its
    /// name in each frame.
    /// </summary>
    public AudioSource audioSource;

    public static DigitSpanScene Build()
    {
        DigitSpanScene scene = new DigitSpanScene();

        // Canvases: menu principal (mostrado), configuracao e teste (escondidos)
        GameObject mainMenuCanvas = new GameObject("MainMenuCanvas");
        GameObject configurationCanvas = new GameObject("ConfigurationCanvas");
        GameObject testCanvas = new GameObject("TestCanvas");
        scene.canvases = new[] { mainMenuCanvas, configurationCanvas, testCanvas };

        TMP_Text taskCounter = Child(configurationCanvas, "TaskCounter").AddComponent<TMP_Text>();
        taskCounter.text = "0";
        scene.taskListManager = Child(configurationCanvas, "TaskList").AddComponent<TaskListManager>();

        TMP_Text testPrompt = Child(testCanvas, "TestPrompt").AddComponent<TMP_Text>();
        Image whiteCross = Child(testCanvas, "WhiteCross").AddComponent<Image>();
        Image redCross = Child(testCanvas, "RedCross").AddComponent<Image>();
        Image greenCross = Child(testCanvas, "GreenCross").AddComponent<Image>();
        redCross.gameObject.SetActive(false);
        greenCross.gameObject.SetActive(false);
        // The two hidden canvases are skipped by the Wake calls at the end of Build, so their
        // components wake only when something later activates them with SetActive(true).
        configurationCanvas.SetActive(false);
        testCanvas.SetActive(false);

        // Gerenciadores, PersistenceManager primeiro para acordar antes do TestManager
        GameObject managers = new GameObject("Managers");
        // Wake visits components in list order, which is the order of these AddComponent calls, so
        // reordering these lines changes the order of the Awake calls.
        PersistenceManager persistenceManager = managers.AddComponent<PersistenceManager>();
        DigitSpanAudioLibrary digitSpanAudioLibrary = managers.AddComponent<DigitSpanAudioLibrary>();
        scene.audioSource = managers.AddComponent<AudioSource>();
        scene.uiManager = managers.AddComponent<UiManager>();
        scene.testManager = managers.AddComponent<TestManager>();

        // Prefab TaskSelector, fora da cena: so os clones acordam
        GameObject taskSelector = new GameObject("TaskSelector");
        // Instantiate rewires every reference inside the cloned hierarchy, so the listener added
        // on the next line calls ChangeTask on each clone's own TaskSelectorManager, not on this
        // template's.
        TaskSelectorManager taskSelectorManager = taskSelector.AddComponent<TaskSelectorManager>();
        Child(taskSelector, "Dropdown").AddComponent<TMP_Dropdown>().onValueChanged.AddListener(taskSelectorManager.ChangeTask);
        GameObject resetUiElements = Child(taskSelector, "ResetUiElements");
        GameObject digitosUiElements = Child(taskSelector, "DigitosUiElements");
        // The digit fields start hidden, so Command cannot set them until the group is shown,
        // which in the tests follows setting the dropdown to 1.
        digitosUiElements.SetActive(false);

        // Campos serializados, como o Unity os preenche ao carregar a cena
        SetFields(scene.uiManager, mainMenuCanvas, configurationCanvas, testCanvas, testPrompt, greenCross, whiteCross, redCross,
            scene.taskListManager, scene.testManager, persistenceManager);
        // SetFields assigns by position, so each argument list must follow the declaration order
        // of that component's public and [SerializeField] fields; the same UiManager, TestManager
        // and PersistenceManager instances are shared among these components.
        SetFields(scene.testManager, digitSpanAudioLibrary, scene.audioSource, scene.uiManager, persistenceManager);
        SetFields(scene.taskListManager, taskSelector, taskCounter);
        SetFields(taskSelectorManager, 0, resetUiElements, digitosUiElements,
            Child(resetUiElements, "DuracaoReset").AddComponent<TMP_InputField>(),
            Child(digitosUiElements, "NumDigitos").AddComponent<TMP_InputField>(),
            Child(digitosUiElements, "DuracaoRepeticaoDigitos").AddComponent<TMP_InputField>());

        // Clipes em branco: tres por lista, um segundo por digito
        SetFields(digitSpanAudioLibrary, Enumerable.Range(2, 6)
            .Select(digits => Enumerable.Range(1, 3).Select(i => new AudioClip("digitSpan_" + digits + "_" + i, digits)).ToList())
            .ToArray());

        // The clip table above holds digit counts 2 to 7 at indexes 0 to 5, so index 2 holds
        // digitSpan_4_1 to digitSpan_4_3, each 4 s long, and counts outside that range have no
        // recordings.
        managers.Wake();
        foreach (GameObject canvas in scene.canvases)
        {
            // Only the main menu canvas is active at this point, so only its subtree wakes here.
            canvas.Wake();
        }

        return scene;
    }

    // Entrega um comando digitado como o clique ou a edicao que o botao ou campo da cena faria
    public void Command(string line)
    {
        // Splitting drops repeated spaces; an empty line has no first word and reaches the default
        // branch.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);

        switch (words.FirstOrDefault())
        {
            case "configure":
                uiManager.LoadConfiguration();
                break;
            case "add":
                taskListManager.AddTaskSelector();
                break;
            case "remove":
                taskListManager.RemoveTaskSelector();
                break;
            case "set":
                // N counts from 1 over the current TaskList children, so after a remove the
                // remaining selectors are renumbered; a non-numeric or out-of-range N throws, and
                // the console loop reports the error.
                GameObject selector = taskListManager.transform.children[int.Parse(words[1]) - 1].gameObject;
                // Only active objects are searched, and the first one with the given name wins, so
                // a field inside a hidden group is reported as not shown instead of being edited.
                GameObject field = Shown(selector, 0).Select(shown => shown.obj).FirstOrDefault(obj => obj.name == words[2]);
                if (field == null)
                {
                    Console.WriteLine("Campo nao mostrado: " + words[2]);
                }
                else if (field.GetComponent<TMP_Dropdown>() != null)
                {
                    // The dropdown raises onValueChanged only when the value differs, which calls
                    // ChangeTask on this selector's own TaskSelectorManager; a missing value
                    // throws.
                    field.GetComponent<TMP_Dropdown>().value = int.Parse(words[3]);
                }
                else
                {
                    // A missing value clears the field, as in "set 1 DuracaoReset"; any text is
                    // stored exactly as typed, numeric or not.
                    field.GetComponent<TMP_InputField>().text = words.ElementAtOrDefault(3) ?? "";
                }
                break;
            case "finish":
                uiManager.FinishTestConfiguration();
                break;
            case "cancel":
                uiManager.CancelTestConfiguration();
                break;
            case "start":
                testManager.PerformTest();
                break;
            default:
                Console.WriteLine("Comando desconhecido: " + line);
                break;
        }
    }

    // A tela: os objetos mostrados, indentados, com o texto ou valor que guardam
    public string Screen()
    {
        StringBuilder screen = new StringBuilder();

        foreach (GameObject canvas in canvases)
        {
            foreach (var (obj, level) in Shown(canvas, 0))
            {
                // A text component takes precedence over an input field, which takes precedence
                // over a dropdown; objects with none of these, such as canvases and groups, print
                // their name alone.
                string value = obj.GetComponent<TMP_Text>()?.text ?? obj.GetComponent<TMP_InputField>()?.text ?? obj.GetComponent<TMP_Dropdown>()?.value.ToString();
                // Each level indents by two spaces, so TaskList under ConfigurationCanvas prints
                // with two leading spaces, and an empty text prints as "TestPrompt: ".
                screen.AppendLine(new string(' ', 2 * level) + obj.name + (value == null ? "" : ": " + value));
            }
        }

        return screen.ToString();
    }

    // Percorre em profundidade os objetos ativos, com o nivel de cada um
    private static IEnumerable<(GameObject obj, int level)> Shown(GameObject obj, int level)
    {
        // An inactive object hides its whole subtree, including children that are themselves
        // active.
        if (!obj.activeSelf)
        {
            yield break;
        }

        yield return (obj, level);
        // The children are copied before descending, so this lazy walk survives changes to the
        // child list made while the sequence is still being consumed.
        foreach (Transform child in obj.transform.children.ToList())
        {
            foreach (var shown in Shown(child.gameObject, level + 1))
            {
                yield return shown;
            }
        }
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    // Preenche os campos serializados do componente na ordem em que estao declarados
    private static void SetFields(MonoBehaviour component, params object[] values)
    {
        // DeclaredOnly leaves out inherited fields, and non-public fields count only when marked
        // [SerializeField]; passing more values than fields throws, and passing fewer leaves the
        // remaining fields unchanged.
        FieldInfo[] fields = component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .Where(field => field.IsPublic || field.IsDefined(typeof(SerializeField))).ToArray();

        for (int i = 0; i < values.Length; i++)
        {
            fields[i].SetValue(component, values[i]);
        }
    }
}
