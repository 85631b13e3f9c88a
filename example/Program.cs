/*
 * Drives the game from the console: each line splits into a command word and an argument, and goes
 * to the Game or to the Purchaser found among the loaded objects. The screen is printed again
 * after every handled command; an unknown word, or an argument int.Parse rejects, prints the help
 * instead.
 */
using System;
using UnityEngine;

public static class Program
{
    private const string help = "Commands: practice N, quiz, click NAME, wait SECONDS, buy, restore, price";

    public static void Main()
    {
        Game game = new Game();
        Console.WriteLine(game.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A count of 2 keeps the rest of the line whole, so "click btn Next" gives the
            // argument "btn Next"; a bare word gives "" and makes practice or wait fail to parse.
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1] : "";
            Purchaser purchaser = UnityEngine.Object.FindObjectOfType<Purchaser>();
            try
            {
                switch (words[0])
                {
                    case "practice": game.Practice(int.Parse(argument)); break;
                    case "quiz": game.Quiz(); break;
                    case "click": if (!game.Click(argument)) Console.WriteLine("Nothing to tap there."); break;
                    case "wait": game.Wait(int.Parse(argument)); break;
                    case "buy": purchaser.BuyNoAds(); break;
                    case "restore": purchaser.RestorePurchases(); break;
                    case "price": Console.WriteLine("Price: '" + purchaser.GetProductPrice() + "'"); break;
                    default: Console.WriteLine(help); continue;
                }
            }
            catch (FormatException)
            {
                Console.WriteLine(help);
                continue;
            }
            Console.WriteLine(game.Screen());
        }
    }
}
