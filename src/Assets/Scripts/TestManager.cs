using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestManager : MonoBehaviour
{
    [SerializeField] private DigitSpanAudioLibrary digitSpanAudioLibrary;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private UiManager uiManager;
    [SerializeField] private PersistenceManager persistenceManager;
    private List<Dictionary<string, int>> testVariables;
    public bool isTestSet;

    public void Awake()
    {
        // A null result means there is no saved file. A file that exists, even an empty one, marks
        // the test as ready.
        testVariables = persistenceManager.LoadTestConfigurationFile();

        if (testVariables != null)
        {
            isTestSet = true; // Caso o arquivo ja exista, seta o teste para poder ser executado sem necessidade de configuracao
        }
        else
        {
            testVariables = new List<Dictionary<string, int>>();
            isTestSet = false;
        }
    }

    // Responsavel por passar as variaveis para o teste executar as tarefas propostas
    public void SetTest(List<Dictionary<string, int>> testVariables)
    {
        // The caller's list is kept by reference, so later changes to that list show up in the
        // next run.
        this.testVariables = testVariables; // salva as variaveis de teste
        isTestSet = true; // seta o flag de controle em verdadeiro para poder executar a tarefa
    }

    // Inicia a execucao do teste
    public void PerformTest()
    {
        // Runs only after a file was found at startup or SetTest was called. Each call starts its
        // own coroutine.
        if (isTestSet)
        {
            Debug.Log("Performing test");
            StartCoroutine(testCoroutine());
        }
        else
        {
            Debug.Log("Test not Set");
        }
    }

    // Executa a sequencia do teste
    private IEnumerator testCoroutine()
    {
        // Reseta os contadores dos audios que foram tocados, para que o teste comece pelos primeiros audios de cada lista
        digitSpanAudioLibrary.ResetAudioCounters();

        // Inicia o teste na UI
        uiManager.StartTest();

        // Aguarda 5 segundos antes de iniciar as tarefas do teste
        yield return new WaitForSeconds(5);

        // Tasks run one after another in list order. Task types other than 0 and 1 are skipped
        // with no wait.
        foreach (var task in testVariables)
        {
            int currentTask = task["Task"];

            switch (currentTask)
            {
                case 0:
                    int reset = task["DuracaoReset"];
                    Debug.Log("Reset por " + reset.ToString() + " segundos");

                    // Atualiza a cor da cruz para sinalizar mudança de tarefa
                    uiManager.ChangeCross("white");
                                        
                    // Aguarda o tempo suficiente para executar o reset
                    yield return new WaitForSeconds(reset);
                    break;

                case 1:
                    // Each digits task takes the next unused clip of its length. For example, two
                    // tasks with 5 digits play digitSpan_5 items 0 and 1 within one run.
                    int digitos = task["NumDigitos"];
                    int tempoRepeticaoDigitos = task["DuracaoRepeticaoDigitos"];

                    Debug.Log("Tocando audio com " + digitos.ToString() + " digitos");

                    // Atualiza a cor da cruz para sinalizar mudança de tarefa
                    uiManager.ChangeCross("red");

                    // Seleciona o clip de audio a ser tocado com base na variável selecionada
                    AudioClip audioClip = digitSpanAudioLibrary.GetAudioClip(digitos);

                    // Atribui o clip na audio source
                    audioSource.clip = audioClip;

                    // Da play no audio
                    audioSource.Play();

                    // Aguarda o audio terminar de ser reproduzido para iniciar a proxima tarefa
                    while (audioSource.isPlaying)
                    {
                        // Polls once per frame. The loop also ends if playback is stopped or
                        // paused elsewhere.
                        yield return null;
                    }
                    Debug.Log("Audio clip terminou de tocar");

                    Debug.Log("Gravando repetição dos digitos...");

                    // Atualiza a cor da cruz para sinalizar mudança de tarefa
                    uiManager.ChangeCross("green");

                    // Aguarda o tempo pre-determinado para continuar com o próximo audio                
                    yield return new WaitForSeconds(tempoRepeticaoDigitos);
                    break;
            }
        }

        // Atualiza a UI para informar o usuario de que o teste acabou e que o dado nao foi salvo (mas simular o salvamento)
        uiManager.ChangeTestPrompt("Teste finalizado\nFinja que estamos salvando os dados do experimento");

        // Keeps the closing message visible for 2 seconds before EndTest switches back to the main
        // menu.
        yield return new WaitForSeconds(2);

        // Encerra o teste na UI e retorna para tela principal.
        uiManager.EndTest();
        yield return null;

    }

}
