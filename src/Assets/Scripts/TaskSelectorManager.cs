using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// One row of the task list. The dropdown index is the task type and decides which group of inputs
/// is visible.
/// </summary>
public class TaskSelectorManager : MonoBehaviour
{

    private TMP_Dropdown dropdown;

    [SerializeField] private int currentSelection;

    [SerializeField] private GameObject ResetUiElements;
    [SerializeField] private GameObject DigitosUiElements;

    [SerializeField] private TMP_InputField duracaoReset; // tarefa 0
    [SerializeField] private TMP_InputField numDigitos; // tarefa 1
    [SerializeField] private TMP_InputField duracaoRepeticaoDigitos;// tarefa 1

    void Awake()
    {
        // inicializa valores para selecionar a tarefa(dropdown) e o valor padrao(resete para 0)
        dropdown = GetComponentInChildren<TMP_Dropdown>();

        // Hides the group stored in currentSelection from the prefab, then shows the group for the
        // dropdown's starting value.
        ChangeTask(dropdown.value);

        // A new selector therefore returns zero for every field until the user edits them.
        duracaoReset.text = "0";
        numDigitos.text = "0";
        duracaoRepeticaoDigitos.text = "0";
    }

    // Faz a troca das tarefas
    public void ChangeTask(int newTask)
    {
        // Task values other than 0 and 1 hide and show nothing.
        HideElements(currentSelection); // esconde os itens de UI relativos a tarefa atual

        // se receber -1, usa o valor selecionado no dropdown
        if (newTask == -1)
        {
            ShowElements(dropdown.value);
        }
        else // se nao, usa o novo valor recebido
        {
            ShowElements(newTask);
        }


        // Stores the dropdown value rather than newTask, so the next call hides the group the
        // dropdown points at.
        currentSelection = dropdown.value; // salva o valor atual da tarefa selecionada para esconder os objetos quando necessario
    }

    // esconder os itens de UI relativos a tarefa atual
    private void HideElements(int previousSelection)
    {
        switch (previousSelection)
        {
            case 0:
                ResetUiElements.SetActive(false);
                break;
            
            case 1:
                DigitosUiElements.SetActive(false);
                break;
        }
    }

    // Mostrar os itens de UI relativos a tarefa atualmente selecionada
    private void ShowElements(int nextSelection)
    {
        switch (nextSelection)
        {
            case 0:
                ResetUiElements.SetActive(true);
                break;

            case 1:
                DigitosUiElements.SetActive(true);
                break;
        }
    }

    public Dictionary<string, int> ReturnTaskVariables()
    {
        Dictionary<string, int> taskVariables = new Dictionary<string, int>();

        // The stored task is the dropdown index, so the option order must match the 0 and 1 cases
        // in TestManager.
        taskVariables.Add("Task", dropdown.value);
        // campo vazio ou nao numerico vale 0, o valor padrao
        taskVariables.Add("DuracaoReset", int.TryParse(duracaoReset.text, out int duracaoResetValor) ? duracaoResetValor : 0);
        taskVariables.Add("NumDigitos", int.TryParse(numDigitos.text, out int numDigitosValor) ? numDigitosValor : 0);
        taskVariables.Add("DuracaoRepeticaoDigitos", int.TryParse(duracaoRepeticaoDigitos.text, out int duracaoRepeticaoValor) ? duracaoRepeticaoValor : 0);

        return taskVariables;
    }

    /// <summary>
    /// Expects all four keys. A missing one throws KeyNotFoundException in the log line before any
    /// UI changes.
    /// </summary>
    internal void LoadTaskVariables(Dictionary<string, int> task)
    {
        Debug.Log("task: " + task["Task"].ToString() +
            "\nduracao reset: " + task["DuracaoReset"].ToString() +
            "\nnum_digitos: " + task["NumDigitos"].ToString() +
            "\nduracao repeticao:" + task["DuracaoRepeticaoDigitos"].ToString());

        // atualiza os valores na UI
        ChangeTask(task["Task"]);
        dropdown.value = task["Task"];
        duracaoReset.text = task["DuracaoReset"].ToString();
        numDigitos.text = task["NumDigitos"].ToString();
        duracaoRepeticaoDigitos.text = task["DuracaoRepeticaoDigitos"].ToString();
    }
}
