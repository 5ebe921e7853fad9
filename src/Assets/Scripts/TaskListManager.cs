/*
 * Keeps an ordered list of task-selector rows spawned under this object, with a label showing how
 * many exist. Rows are always added and removed at the end, and list order is the order in which
 * ReturnTestVariables collects each row's settings and LoadTest rebuilds them. Awake must create
 * the list before any other method is called.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class TaskListManager : MonoBehaviour
{
    [SerializeField] private GameObject taskSelectorPrefab;
    [SerializeField] private TMP_Text taskCounter;

    private List<GameObject> instantiatedSelectors;

    public void Awake()
    {
        instantiatedSelectors = new List<GameObject>();
    }


    public void AddTaskSelector()
    {
        Debug.Log("Adding task");
        GameObject obj = Instantiate(taskSelectorPrefab, transform);
        instantiatedSelectors.Add(obj);
        taskCounter.text = instantiatedSelectors.Count.ToString();
    }

    public void RemoveTaskSelector()
    {
        Debug.Log("Removing task");
        // Only the newest row is removed; Last throws InvalidOperationException when no rows
        // exist.
        var obj = instantiatedSelectors.Last();
        instantiatedSelectors.Remove(obj);
        Destroy(obj);
        taskCounter.text = instantiatedSelectors.Count.ToString();
    }

    public void RemoveAllTaskSelectors()
    {

        Debug.Log(instantiatedSelectors == null);
        // Each pass removes one row, so the loop ends with an empty list and the label showing 0.
        while (instantiatedSelectors.Count > 0)
        {
            RemoveTaskSelector();
        }
    }

    public List<Dictionary<string, int>> ReturnTestVariables()
    {
        List<Dictionary<string, int>> testVariables = new List<Dictionary<string, int>>();

        foreach (var task in instantiatedSelectors)
        {
            testVariables.Add(task.GetComponent<TaskSelectorManager>().ReturnTaskVariables());
        }

        return testVariables;
    }

    internal void LoadTest(List<Dictionary<string, int>> testVariables)
    {
        // Clearing first makes the loaded rows replace the rows on screen rather than add to them.
        RemoveAllTaskSelectors();

        foreach (var task in testVariables)
        {
            AddTaskSelector();
            // The row just added is the last one, so it receives the matching dictionary.
            instantiatedSelectors.Last().GetComponent<TaskSelectorManager>().LoadTaskVariables(task);
        }
    }
}
