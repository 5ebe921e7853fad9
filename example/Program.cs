using System;
using System.Threading;
using UnityEngine;

// Faz o papel do Unity: monta a cena, le um comando por linha e mostra a tela como texto
DigitSpanScene scene = DigitSpanScene.Build();
string shown = null;
Console.WriteLine("Comandos: configure, add, remove, set N NOME VALOR, finish, cancel, start, quit");
Show(true);

string line;
// The end of input also stops the loop.
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    try
    {
        scene.Command(line);
        Show(true);

        // Roda os quadros em tempo real enquanto houver corrotina em andamento
        bool running = true;
        // This runs at least one frame, even for a command that starts no coroutine.
        while (running)
        {
            // Sleeping 100 ms for each 0.1-second step keeps the clock close to real time.
            Thread.Sleep(100);
            running = Time.Step(0.1f);
            Show(false);
        }
    }
    catch (Exception e)
    {
        // Mostra o erro como o console do Unity e segue
        Console.WriteLine(e.GetType().FullName + ": " + e.Message);
        Show(true);
    }
}

// Imprime a tela depois de cada comando e em cada quadro em que ela mudou
void Show(bool always)
{
    string screen = scene.Screen();
    if (always || screen != shown)
    {
        Console.WriteLine(screen);
    }
    shown = screen;
}
