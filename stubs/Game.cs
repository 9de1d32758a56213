// Stand-in for the snake game that the hook is injected into: a plain replacement of just the
// classes and members that RuntimeGameServer reads or calls, written from those callers, with
// enough behaviour (Tick) for every command to mean something. The map's centre is (0, 0).
using System.Collections.Generic;
using PbProtocol;
using UnityEngine;
using UnityEngine.UI;

namespace PbProtocol
{
    public enum FoodType
    {
        NotMovable,
        Acc,
        AfterDead,
        Movable
    }
}

public class SPGame
{
    public static SPGame TheGame;

    public SpSnakeMgr SnakeMgr;
    public SpFoodMgr FoodMgr;
    public SpWorld World;
    readonly GameObject startAgain = new GameObject("StartAgain");

    /// <summary>
    /// The "StartAgain" button shows once the main snake dies; its click revives it.
    /// </summary>
    public SPGame(SpWorld world, SpSnakeMgr snakeMgr, SpFoodMgr foodMgr)
    {
        World = world;
        SnakeMgr = snakeMgr;
        FoodMgr = foodMgr;
        startAgain.AddComponent<Button>().onClick += Revive;
        startAgain.SetActive(false);
    }

    /// <summary>
    /// One frame of dt seconds: live snakes and movable foods move, and a snake whose head
    /// leaves the map dies.
    /// </summary>
    public void Tick(float dt)
    {
        foreach (SPSnake snake in SnakeMgr.AllSnakes)
        {
            if (snake.Dead)
                continue;
            snake.Step(dt);
            if (!World.Contains(snake.HeadPos))
            {
                snake.Dead = true;
                if (snake.IsMain)
                    startAgain.SetActive(true);
            }
        }
        FoodMgr.Step(dt);
    }

    void Revive()
    {
        SnakeMgr.MainSnake.MoveHeadTo(new Vector2(0, 0));
        SnakeMgr.MainSnake.Dead = false;
        startAgain.SetActive(false);
    }
}

public class SpSnakeMgr
{
    public SPSnake MainSnake;
    public List<SPSnake> AllSnakes;

    public SpSnakeMgr(List<SPSnake> allSnakes)
    {
        AllSnakes = allSnakes;
        MainSnake = allSnakes.Find(snake => snake.IsMain);
    }
}

public class SpWorld
{
    private MapConf mapConf;

    public SpWorld(MapConf mapConf)
    {
        this.mapConf = mapConf;
    }

    public bool Contains(Vector2 position)
    {
        return position.magnitude <= mapConf.MapRadius;
    }
}

public class MapConf
{
    public float MapSize;
    public float MapRadius;
    public float MapBorder;

    public MapConf(float mapSize, float mapRadius, float mapBorder)
    {
        MapSize = mapSize;
        MapRadius = mapRadius;
        MapBorder = mapBorder;
    }
}

public class SpSnakeAttribute
{
    public float Speed;
}

/// <summary>
/// The first node is the head. A snake that isn't the main one is an AI.
/// </summary>
public class SPSnake
{
    readonly List<Vector2> nodes;
    public int ID;
    public string Name;
    public bool IsMain;
    public bool isAI;
    public float Energy;
    public float Width = 1;
    public int Rank;
    public int KillCount;
    public bool Dead;
    public Vector2 MoveDir = new Vector2(1, 0);
    public SpSnakeAttribute Attribute = new SpSnakeAttribute();

    public SPSnake(int id, string name, bool isMain, float speed, List<Vector2> nodes)
    {
        ID = id;
        Name = name;
        IsMain = isMain;
        isAI = !isMain;
        Attribute.Speed = speed;
        this.nodes = nodes;
    }

    public int length { get { return nodes.Count; } }
    public Vector2 HeadPos { get { return nodes[0]; } }
    public Vector2 TailPos { get { return nodes[nodes.Count - 1]; } }

    public List<Vector2> GetNodes()
    {
        return nodes;
    }

    public void SetTargetDir(Vector2 dir)
    {
        MoveDir = dir;
    }

    /// <summary>
    /// The head moves along MoveDir at the snake's speed; each other node takes the place of
    /// the one before it.
    /// </summary>
    internal void Step(float dt)
    {
        for (int i = nodes.Count - 1; i > 0; i--)
            nodes[i] = nodes[i - 1];
        float distance = Attribute.Speed * dt;
        nodes[0] = new Vector2(nodes[0].x + MoveDir.x * distance, nodes[0].y + MoveDir.y * distance);
    }

    /// <summary>
    /// Shifts the whole body so that the head stands at position.
    /// </summary>
    internal void MoveHeadTo(Vector2 position)
    {
        Vector2 head = nodes[0];
        for (int i = 0; i < nodes.Count; i++)
            nodes[i] = new Vector2(nodes[i].x + position.x - head.x, nodes[i].y + position.y - head.y);
    }
}

public interface ISpFood
{
    int ID { get; }
    float Energy { get; }
    float Radius { get; }
    Vector2 Position { get; }
    FoodType FoodType { get; }
}

public class SpFood : ISpFood
{
    public int ID { get; set; }
    public float Energy { get; set; }
    public float Radius { get; set; }
    public Vector2 Position { get; set; }
    public FoodType FoodType { get; set; }

    public SpFood(int id, FoodType foodType, Vector2 position, float energy, float radius)
    {
        ID = id;
        FoodType = foodType;
        Position = position;
        Energy = energy;
        Radius = radius;
    }
}

/// <summary>
/// Moves by MoveSpeed each second; speed is its length.
/// </summary>
public class SpFoodMovable : SpFood
{
    public Vector2 MoveSpeed;
    private float speed;

    public SpFoodMovable(int id, Vector2 position, float energy, float radius, Vector2 moveSpeed)
        : base(id, FoodType.Movable, position, energy, radius)
    {
        MoveSpeed = moveSpeed;
        speed = moveSpeed.magnitude;
    }
}

public class SpFoodMgr
{
    /// <summary>
    /// How far from a position GetNearbyFoods looks.
    /// </summary>
    public const float NearbyRange = 10;

    private List<SpFood> allNotMovableFoods;
    private List<SpFood> allAccFoods;
    private List<SpFood> allAfterDeadFoods;
    private List<SpFoodMovable> allMovableFoods;

    public SpFoodMgr(List<SpFood> notMovableFoods, List<SpFood> accFoods, List<SpFood> afterDeadFoods, List<SpFoodMovable> movableFoods)
    {
        allNotMovableFoods = notMovableFoods;
        allAccFoods = accFoods;
        allAfterDeadFoods = afterDeadFoods;
        allMovableFoods = movableFoods;
    }

    /// <summary>
    /// The foods of all four lists within NearbyRange of position.
    /// </summary>
    public List<ISpFood> GetNearbyFoods(Vector2 position)
    {
        List<ISpFood> foods = new List<ISpFood>();
        foods.AddRange(allNotMovableFoods);
        foods.AddRange(allAccFoods);
        foods.AddRange(allAfterDeadFoods);
        foods.AddRange(allMovableFoods);
        return foods.FindAll(food => new Vector2(food.Position.x - position.x, food.Position.y - position.y).magnitude <= NearbyRange);
    }

    internal void Step(float dt)
    {
        foreach (SpFoodMovable food in allMovableFoods)
            food.Position = new Vector2(food.Position.x + food.MoveSpeed.x * dt, food.Position.y + food.MoveSpeed.y * dt);
    }
}
