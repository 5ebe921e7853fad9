/*
 * Switches between the main menu, configuration and test canvases, and moves the task list between
 * the configuration rows, the saved file and the test runner. Opening configuration reads the file
 * and rebuilds the rows. Finishing collects the rows, saves them and hands them to the test
 * manager. Cancelling clears the rows without saving. During a run, the test manager calls
 * StartTest, then ChangeCross and ChangeTestPrompt, then EndTest.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiManager : MonoBehaviour
{
    [SerializeField] private GameObject mainMenuCanvas;
    [SerializeField] private GameObject configurationCanvas;
    [SerializeField] private GameObject testCanvas;
    [SerializeField] private TMP_Text testPrompt;
    [SerializeField] public Image greenCross;
    [SerializeField] public Image whiteCross;
    [SerializeField] public Image redCross;

    [SerializeField] private TaskListManager taskListManager;
    [SerializeField] private TestManager testManager;
    [SerializeField] private PersistenceManager persistenceManager;


    List<Dictionary<string, int>> testVariables; // variavel que controla as tarefas atuais do teste

    public void LoadConfiguration()
    {
        Debug.Log("Loading test configuration");
        mainMenuCanvas.SetActive(false);
        configurationCanvas.SetActive(true);

        testVariables = persistenceManager.LoadTestConfigurationFile();
        // A null load result leaves the rows untouched, so the screen opens with whatever rows
        // already exist.
        if (testVariables != null)
        {
            taskListManager.LoadTest(testVariables);
        }
    }

    public void CancelTestConfiguration()
    {
        // Unsaved edits are dropped here; the next LoadConfiguration rebuilds the rows from the
        // saved file.
        taskListManager.RemoveAllTaskSelectors();
        configurationCanvas.SetActive(false);
        mainMenuCanvas.SetActive(true);
    }

    public void FinishTestConfiguration()
    {
        // Row order on screen becomes the order in which the test runs the tasks.
        List<Dictionary<string, int>> tasks = taskListManager.ReturnTestVariables();

        // Salva as configuraçoes do teste no arquivo para persistencia de dados
        persistenceManager.SaveTestConfiguration(tasks);

        // Passa as variaveis das tarefas para que o teste possa ser executado
        testManager.SetTest(tasks);
        
        // Retorna para o menu principal
        configurationCanvas.SetActive(false);
        mainMenuCanvas.SetActive(true);
    }

    public void StartTest()
    {
        mainMenuCanvas.SetActive(false);
        testCanvas.SetActive(true);
        // Every cross starts hidden so that none shows during the wait before the first task. The
        // prompt is emptied so that the end message from an earlier run does not remain.
        whiteCross.gameObject.SetActive(false);
        // esconde tambem a cruz que ficou da execucao anterior
        greenCross.gameObject.SetActive(false);
        redCross.gameObject.SetActive(false);
        testPrompt.text = "";
    }

    public void EndTest()
    {
        testCanvas.SetActive(false);
        mainMenuCanvas.SetActive(true);
    }

    public void ChangeTestPrompt(string newText)
    {
        testPrompt.text = newText;
    }

    /// <summary>
    /// Each recognised colour shows exactly one cross and hides the other two. Any other string
    /// only logs, leaving the crosses as they were.
    /// </summary>
    public void ChangeCross(string crossColor)
    {
        switch (crossColor)
        {
            case "green":
                greenCross.gameObject.SetActive(true);
                redCross.gameObject.SetActive(false);
                whiteCross.gameObject.SetActive(false);
                break;

            case "white":
                greenCross.gameObject.SetActive(false);
                redCross.gameObject.SetActive(false);
                whiteCross.gameObject.SetActive(true);
                break;

            case "red":
                greenCross.gameObject.SetActive(false);
                redCross.gameObject.SetActive(true);
                whiteCross.gameObject.SetActive(false);
                
                break;

            default:
                Debug.Log("Wrong cross color selection");
                break;
        }

    }
}
