/*
 * Registers the scenes, loads the scene given as the first argument, or scene 0, then runs each
 * line of standard input as a command until quit or end of input; a command that throws is logged
 * to standard error and the next line is read.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scrpts.Example
{
    // Starts scene N (default 0), as Unity plays the open scene, then takes the player's commands.
    public static class Program
    {
        public static void Main(string[] args)
        {
            Scenes.Register();
            SceneManager.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!Commands.Run(line, Console.Out))
                    {
                        return;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Application.Quit();
        }
    }
}
