using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PersistenceManager : MonoBehaviour
{
    private string saveConfigurationPath;
    private string configurationFilePath;

    /// <summary>
    /// Save and Load both read these paths, so neither works before this Awake has set them.
    /// </summary>
    private void Awake()
    {
        saveConfigurationPath = Path.Combine(Application.persistentDataPath, "TestConfigurations");
        configurationFilePath = Path.Combine(saveConfigurationPath, "testConfiguration.txt");
    }

    /// <summary>
    /// Each call replaces the whole file and writes one line per task in list order, for example
    /// "1:0:4:6". Every dictionary must hold all four keys or the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    public void SaveTestConfiguration(List<Dictionary<string, int>> testVariables)
    {
        // Verifica se o diretorio onde a configuração será salva existe
        if (!Directory.Exists(saveConfigurationPath))
        {
            // Se nao existir, cria
            Directory.CreateDirectory(saveConfigurationPath);
        }

        // Abre o arquivo de texto para Gravar "false" = sobrescreve o conteudo anterior do arquivo
        using (StreamWriter sw = new StreamWriter(configurationFilePath, false))
        {
            // Percorre o vetor de Informaçoes das tarefas gravando informaçoes no formato <tarefa:duracaoReset:numDigitos:duracaoRepeticao>
            foreach (Dictionary<string, int> configuration in testVariables)
            {
                sw.Write(configuration["Task"].ToString() + ':');
                sw.Write(configuration["DuracaoReset"].ToString() + ':');
                sw.Write(configuration["NumDigitos"].ToString() + ':');
                sw.Write(configuration["DuracaoRepeticaoDigitos"]);
                sw.WriteLine();
            }
        }
    }

    /// <summary>
    /// Null means there is no file. An existing empty file gives an empty list instead, and callers
    /// treat the two cases differently.
    /// </summary>
    public List<Dictionary<string, int>> LoadTestConfigurationFile()
    {
        // cria o vetor de variaveis para alimentar o testManager
        List<Dictionary<string, int>> testVariables = new List<Dictionary<string, int>>();

        // verifica se o arquivo existe
        if (!File.Exists(configurationFilePath))
        {
            // Retorna nulo se nao existir
            return null;
        }

        string line;

        // Abre o arquivo de texto para leitura
        using (StreamReader sr = new StreamReader(configurationFilePath))
        {
            // Percorre o arquivo linha a linha
            while ((line = sr.ReadLine()) != null)
            {
                // para cada linha cria a variavel que vai ser gravada e a adiciona ao vetor de variaveis que sera retornado
                string[] parameters = line.Split(':');
                // Fields are read by position, in the order Save writes them. A line with fewer
                // than four fields throws IndexOutOfRangeException and a non-numeric field throws
                // FormatException, so the whole load fails.
                Dictionary<string, int> task = new Dictionary<string, int>()
                {
                    { "Task", int.Parse(parameters[0]) },
                    { "DuracaoReset", int.Parse(parameters[1]) },
                    { "NumDigitos", int.Parse(parameters[2]) },
                    { "DuracaoRepeticaoDigitos", int.Parse(parameters[3]) },
                };

                testVariables.Add(task);
            }
        }

        return testVariables;
    }
}
