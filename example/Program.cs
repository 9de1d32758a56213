// Plays the host's part: builds a small world in the stand-in game, loads the hook as the
// injector would, and runs the game's frames until it is stopped.
using System;
using System.Collections.Generic;
using System.Threading;
using PbProtocol;
using UnityEngine;

static class Program
{
    static void Main()
    {
        SPGame game = new SPGame(
            new SpWorld(new MapConf(100, 50, 5)),
            new SpSnakeMgr(new List<SPSnake>
            {
                new SPSnake(1, "player", true, 5, new List<Vector2> { new Vector2(0, 0), new Vector2(-1, 0), new Vector2(-2, 0) }) { Energy = 30 },
                new SPSnake(2, "ai-1", false, 1, new List<Vector2> { new Vector2(10, 10), new Vector2(10, 9), new Vector2(10, 8) }) { MoveDir = new Vector2(0, 1) },
                new SPSnake(3, "ai-2", false, 1, new List<Vector2> { new Vector2(-10, -10), new Vector2(-9, -10) }) { MoveDir = new Vector2(-1, 0) }
            }),
            new SpFoodMgr(
                new List<SpFood> { new SpFood(10, FoodType.NotMovable, new Vector2(3, 4), 1, 0.5f), new SpFood(11, FoodType.NotMovable, new Vector2(-20, 5), 1, 0.5f) },
                new List<SpFood> { new SpFood(20, FoodType.Acc, new Vector2(1, 1), 2, 0.5f), new SpFood(21, FoodType.Acc, new Vector2(15, -15), 2, 0.5f) },
                new List<SpFood> { new SpFood(30, FoodType.AfterDead, new Vector2(-2, 2), 5, 1), new SpFood(31, FoodType.AfterDead, new Vector2(30, 0), 5, 1) },
                new List<SpFoodMovable> { new SpFoodMovable(40, new Vector2(0, 5), 3, 0.5f, new Vector2(0.5f, 0)), new SpFoodMovable(41, new Vector2(-5, -5), 3, 0.5f, new Vector2(0, -0.5f)) }));
        SPGame.TheGame = game;

        cshook.cshook.Load();
        Console.WriteLine("cshook serves on 127.0.0.1:" + (Environment.GetEnvironmentVariable("CSHOOK_PORT") ?? "8888"));
        while (true)
        {
            Thread.Sleep(100);
            game.Tick(0.1f);
        }
    }
}
