/*
 * Answers queries about a running snake game and steers its main snake, turning live state read
 * from the SPGame.TheGame singleton into JsonData replies. Each JsonData method fills its fields
 * inside a try block. An exception there sets "status" to -1 and returns whatever was filled so
 * far, while success sets "status" to 0 last. Private game fields are read by reflection through
 * GetField, which logs and yields default(T) on failure. The CMD enum numbers eleven operations
 * whose names mirror these methods.
 */
using System.Collections.Generic;
using System.Reflection;
using System;
using PbProtocol;
using System.Diagnostics;
using System.Globalization;
using NBJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MySnake
{
    /// <summary>
    /// Operation codes 1 to 11; the names match the methods below, e.g. MOVE = 3 for Move and
    /// GET_NEARBYFOODS = 10 for GetNearByFoods.
    /// </summary>
    enum CMD
    {
        GET_CURENERGY = 1,
        GET_ISDEAD = 2,
        MOVE = 3,
        RESTART = 4,
        GET_MAPINFO = 5,
        GET_ALLSNAKEINFO = 6,
        GET_ALLDEADFOODS = 7,
        GET_ALLACCFOODS = 8,
        GET_ALLNOTMOVABLEFOODS = 9,
        GET_NEARBYFOODS = 10,
        GET_ALLMOVABLEFOODS = 11
    }

    class RuntimeGameServer
    {
        /// <summary>
        /// Creates the shared instance on the first call and returns that same object on every
        /// later call.
        /// </summary>
        public static RuntimeGameServer GetInstance()
        {
            if (_instance == null)
                _instance = new RuntimeGameServer();
            return _instance;
        }

        static RuntimeGameServer _instance = null;

        /// <summary>
        /// Reads a non-public instance property by reflection; these flags do not match public
        /// properties. There is no try/catch, so an unknown name leaves property null and GetValue
        /// throws, and a value that is not a T throws on the cast.
        /// </summary>
        public static T GetPrivateProperty<T>(object instance, string propertyname)
        {
            BindingFlags flag = BindingFlags.NonPublic | BindingFlags.Instance;
            Type type = instance.GetType();
            PropertyInfo property = type.GetProperty(propertyname, flag);
            return (T)property.GetValue(instance, null);
        }
        /// <summary>
        /// Raw counterpart of GetCurrentEnergy_Json: returns the float itself, and any exception
        /// from the game objects reaches the caller.
        /// </summary>
        public float GetCurrentEnergy()
        {
            return SPGame.TheGame.SnakeMgr.MainSnake.Energy;
        }
        /// <summary>
        /// Reply is {"Energy": e, "status": 0} on success. If reading the energy throws, the reply
        /// is {"status": -1} and, unlike most methods here, the exception is not logged.
        /// </summary>
        public JsonData GetCurrentEnergy_Json()
        {
            JsonData ret = new JsonData();
            try{
                ret["Energy"] = SPGame.TheGame.SnakeMgr.MainSnake.Energy;
                // Logged before status is added, so the log line shows only the Energy field.
                cshook.cshook.LOG(ret.ToJson());
            }catch
            {
                ret["status"] = -1;
                return ret;
            }
            ret["status"] = 0;
            return ret;
        }
        public bool GetIsDead()
        {
            return SPGame.TheGame.SnakeMgr.MainSnake.Dead;
        }
        /// <summary>
        /// Same shape as GetCurrentEnergy_Json with the key "IsDead"; a failure returns only status
        /// -1, without logging.
        /// </summary>
        public JsonData GetIsDead_Json()
        {
            JsonData ret = new JsonData();
            try{
                ret["IsDead"] = SPGame.TheGame.SnakeMgr.MainSnake.Dead;
                cshook.cshook.LOG(ret.ToJson());
            }catch
            {
                ret["status"] = -1;
                return ret;
            }
            ret["status"] = 0;
            return ret;
        }
        /// <summary>
        /// Finds a field by name across public, non-public, instance and static members and casts
        /// its value to T. Any failure is logged and turned into default(T): null for a List, 0 for
        /// a float. Failures include an unknown name, where GetField returns null and GetValue
        /// throws, and a value that is not a T. Callers therefore see that default instead of an
        /// exception.
        /// </summary>
        private T GetField<T>(object instance, string fieldname)
        {
            try
            {
                BindingFlags flag = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
                Type type = instance.GetType();
                FieldInfo field = type.GetField(fieldname, flag);
                return (T)field.GetValue(instance);
            }
            catch (Exception ex)
            {
                cshook.cshook.LOG(ex.ToString());
                return default(T);
            }
        }
        /// <summary>
        /// Sets the main snake's target heading from (x, y). Only the direction is kept, so (3, 4)
        /// and (0.6, 0.8) both become (0.6, 0.8), and Unity's normalized gives the zero vector for
        /// (0, 0).
        /// </summary>
        public JsonData Move(float x, float y)
        {
            JsonData ret = new JsonData();
            try
            {

                UnityEngine.Vector2 v = new UnityEngine.Vector2(x, y);
                SPGame.TheGame.SnakeMgr.MainSnake.SetTargetDir(v.normalized);

            }
            catch (Exception ex)
            {
                cshook.cshook.LOG(ex.ToString());
                ret["status"] = -1;
                return ret;
            }
            ret["status"] = 0;
            return ret;
        }
        /// <summary>
        /// Restarts a round by clicking the "StartAgain" button programmatically, so the button's
        /// own click handler runs.
        /// </summary>
        public JsonData Restart()
        {
            JsonData ret = new JsonData();
            
            try
            {
                cshook.cshook.LOG("restart!");
                // GameObject.Find matches only active objects. While that button is inactive it
                // returns null, the next line throws, and the reply is status -1.
                GameObject mButtonObj = GameObject.Find("StartAgain");
                
                Button mButton = mButtonObj.GetComponent<Button>();
                // ExecuteEvents.Execute calls the click handlers on the button object directly,
                // without raycasting or checking any pointer position.
                ExecuteEvents.Execute<IPointerClickHandler>(mButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                // This value never reaches the caller: the 0 set after the try, or the -1 set in
                // the catch, replaces it.
                ret["status"] = "blocking";
                
            }
            catch (Exception ex)
            {
                cshook.cshook.LOG(ex.ToString());
                ret["status"] = -1;
                return ret;
            }
            ret["status"] = 0;
            return ret;
        }
        /// <summary>
        /// Copies MapSize, MapRadius and MapBorder from the world's private mapConf field; if that
        /// field can't be read, GetField has already logged why.
        /// </summary>
        public JsonData GetMapInfo_Json()
        {
            JsonData ret = new JsonData();
            try
            {

                MapConf mapConf = GetField<MapConf>(SPGame.TheGame.World, "mapConf");
                ret["MapSize"] = mapConf.MapSize;
                ret["MapRadius"] = mapConf.MapRadius;
                ret["MapBorder"] = mapConf.MapBorder;

            }
            catch (Exception ex)
            {
                cshook.cshook.LOG(ex.ToString());
                ret["status"] = -1;
                return ret;
            }
            ret["status"] = 0;
            return ret;
        }
        /// <summary>
        /// Reply has "snakeCnt", then one object per snake, then "status". Snake keys "0", "1", ...
        /// come from the local counter id rather than snake.ID. If a snake throws midway, the
        /// snakes already added stay in the -1 reply.
        /// </summary>
        public JsonData GetAllSnakeInfo_Json()
        {
            JsonData ret = new JsonData();
            string strSnakeBody = "";
            int posCnt = 0;
            int id = 0;
            try
            {
                SPSnake[] AllSnakes = new SPSnake[SPGame.TheGame.SnakeMgr.AllSnakes.Count];
                SPGame.TheGame.SnakeMgr.AllSnakes.CopyTo(AllSnakes, 0);

                ret["snakeCnt"] = AllSnakes.Length;

                foreach(SPSnake snake in AllSnakes)
                {
                    UnityEngine.Vector2[] body = new UnityEngine.Vector2[snake.GetNodes().Count];
                    snake.GetNodes().CopyTo(body, 0);

                    JsonData oneSnake = new JsonData();
                    //方向
                    oneSnake["moveDirX"] = snake.MoveDir.x;
                    oneSnake["moveDirY"] = snake.MoveDir.y;
                    oneSnake["lenght"] = snake.length;
                    oneSnake["isMain"] = snake.IsMain;
                    oneSnake["isAI"] = snake.isAI;
                    oneSnake["id"] = snake.ID;
                    oneSnake["name"] = snake.Name;
                    oneSnake["width"] = snake.Width;
                    oneSnake["energy"] = snake.Energy;
                    oneSnake["rank"] = snake.Rank;
                    oneSnake["killCount"] = snake.KillCount;
                    oneSnake["Dead"] = snake.Dead;
                    oneSnake["headPosX"] = snake.HeadPos.x;
                    oneSnake["headPosY"] = snake.HeadPos.y;
                    oneSnake["tailPosX"] = snake.TailPos.x;
                    oneSnake["tailPosY"] = snake.TailPos.y;
                    oneSnake["BodyCount"] = snake.GetNodes().Count;
                    oneSnake["speed"] = snake.Attribute.Speed;

                    // The body goes out as a JSON text string, not a nested array, so consumers
                    // must parse it a second time. Nodes (1.5, 2) and (3, 4) give
                    // "[[1.5,2],[3,4]]", and no nodes give "[]". InvariantCulture keeps a dot as
                    // the decimal separator under any locale.
                    strSnakeBody = "[";
                    posCnt = 0;
                    foreach(UnityEngine.Vector2 pos in body)
                    {

                        if (posCnt==0)
                            strSnakeBody += ("[" + pos.x.ToString(CultureInfo.InvariantCulture) + "," + pos.y.ToString(CultureInfo.InvariantCulture) + "]");
                        else
                            strSnakeBody += (",[" + pos.x.ToString(CultureInfo.InvariantCulture) + "," + pos.y.ToString(CultureInfo.InvariantCulture) + "]");
                        posCnt++;
                    }
                    strSnakeBody += "]";
                    //[[0,0],[1,1]]
                    oneSnake["body"] = strSnakeBody;

                    ret[id.ToString()] = oneSnake;
                    id++;
                }
            }
            catch (Exception ex)
            {
                cshook.cshook.LOG(ex.ToString());
                ret["status"] = -1;
                return ret;
            }
            ret["status"] = 0;
            return ret;
        }
        /// <summary>
        /// Reads the food manager's private allNotMovableFoods list and emits "foodCnt", then one
        /// object per food keyed by index ("0", "1", ...) with ID, Energy, Radius and position,
        /// then "status".
        /// </summary>
        public JsonData GetAllNotMovableFoods_Json()
        {
            JsonData ret = new JsonData();
            // FoodMgr is read outside the try, so an exception here propagates to the caller
            // instead of becoming status -1.
            SpFoodMgr foodMgr = SPGame.TheGame.FoodMgr;
            try
            {
                // If the field can't be read, GetField returns null, foods.Count throws, and the
                // reply is status -1 with no foodCnt.
                List<SpFood> foods = GetField<List<SpFood>>(foodMgr, "allNotMovableFoods");
                SpFood[] AllFoods = new SpFood[foods.Count];
                ret["foodCnt"] = AllFoods.Length;
                foods.CopyTo(AllFoods);
                for (int i = 0; i < AllFoods.Length; i++)
                {
                    JsonData food = new JsonData();
                    food["ID"] = AllFoods[i].ID;
                    food["Energy"] = AllFoods[i].Energy;
                    food["Radius"] = AllFoods[i].Radius;
                    food["PosX"] = AllFoods[i].Position.x;
                    food["PosY"] = AllFoods[i].Position.y;
                    ret[i.ToString()] = food;
                }
                 



            }
            catch (Exception ex)
            {
                cshook.cshook.LOG(ex.ToString());
                ret["status"] = -1;
                return ret;
            }
            ret["status"] = 0;
            return ret;
        }
        /// <summary>
        /// Same layout as GetAllNotMovableFoods_Json, read from the private allAccFoods list.
        /// </summary>
        public JsonData GetAllAccFoods_Json()
        {
            JsonData ret = new JsonData();
            SpFoodMgr foodMgr = SPGame.TheGame.FoodMgr;
            try
            {
                List<SpFood> foods = GetField<List<SpFood>>(foodMgr, "allAccFoods");
                SpFood[] AllFoods = new SpFood[foods.Count];
                ret["foodCnt"] = AllFoods.Length;
                foods.CopyTo(AllFoods);
                for (int i = 0; i < AllFoods.Length; i++)
                {
                    JsonData food = new JsonData();
                    food["ID"] = AllFoods[i].ID;
                    food["Energy"] = AllFoods[i].Energy;
                    food["Radius"] = AllFoods[i].Radius;
                    food["PosX"] = AllFoods[i].Position.x;
                    food["PosY"] = AllFoods[i].Position.y;
                    ret[i.ToString()] = food;
                }




            }
            catch (Exception ex)
            {
                cshook.cshook.LOG(ex.ToString());
                ret["status"] = -1;
                return ret;
            }
            ret["status"] = 0;
            return ret;
        }
        /// <summary>
        /// Same layout again, read from the private allAfterDeadFoods list; its command code is
        /// GET_ALLDEADFOODS.
        /// </summary>
        public JsonData GetAllDeadFoods_Json()
        {
            JsonData ret = new JsonData();
            SpFoodMgr foodMgr = SPGame.TheGame.FoodMgr;
            try
            {
                List<SpFood> foods = GetField<List<SpFood>>(foodMgr, "allAfterDeadFoods");
                SpFood[] AllFoods = new SpFood[foods.Count];
                ret["foodCnt"] = AllFoods.Length;
                foods.CopyTo(AllFoods);
                for (int i = 0; i < AllFoods.Length; i++)
                {
                    JsonData food = new JsonData();
                    food["ID"] = AllFoods[i].ID;
                    food["Energy"] = AllFoods[i].Energy;
                    food["Radius"] = AllFoods[i].Radius;
                    food["PosX"] = AllFoods[i].Position.x;
                    food["PosY"] = AllFoods[i].Position.y;
                    ret[i.ToString()] = food;
                }


            }
            catch (Exception ex)
            {
                cshook.cshook.LOG(ex.ToString());
                ret["status"] = -1;
                return ret;
            }
            ret["status"] = 0;
            return ret;
        }
        /// <summary>
        /// Same layout as the other food readers, plus speedX and speedY from MoveSpeed and a
        /// scalar "speed" from a private field.
        /// </summary>
        public JsonData GetAllMovableFoods_Json()
        {
            JsonData ret = new JsonData();
            SpFoodMgr foodMgr = SPGame.TheGame.FoodMgr;
            try
            {
                List<SpFoodMovable> foods = GetField<List<SpFoodMovable>>(foodMgr, "allMovableFoods");
                SpFoodMovable[] AllFoods = new SpFoodMovable[foods.Count];
                ret["foodCnt"] = AllFoods.Length;
                foods.CopyTo(AllFoods);
                for (int i = 0; i < AllFoods.Length; i++)
                {
                    JsonData food = new JsonData();
                    food["ID"] = AllFoods[i].ID;
                    food["Energy"] = AllFoods[i].Energy;
                    food["Radius"] = AllFoods[i].Radius;
                    food["PosX"] = AllFoods[i].Position.x;
                    food["PosY"] = AllFoods[i].Position.y;
                    food["speedX"] = AllFoods[i].MoveSpeed.x;
                    food["speedY"] = AllFoods[i].MoveSpeed.y;
                    // A failed read of the private speed field is logged by GetField and reported
                    // as 0, not as a failed reply.
                    food["speed"] = GetField<float>(AllFoods[i],"speed");
                    ret[i.ToString()] = food;
                }




            }
            catch (Exception ex)
            {
                cshook.cshook.LOG(ex.ToString());
                // After logging the exception, builds a second report from a new StackTrace taken
                // here, with one line per frame giving file, declaring type, method and line.
                // These frames are the calls that led into this method, not the throw site, which
                // ex.ToString() above already covers. Without debug symbols the file name is empty
                // and the line is 0.
                string msg = null;
                StackTrace trace = new StackTrace(true);//当为true时才可以获取到文件和行号
                StackFrame[] frames = trace.GetFrames();
                for (int i = 0; i < frames.Length; i++)
                {
                    msg += "\r\n FileName=" + frames[i].GetFileName() + " fullname=" + frames[i].GetMethod().DeclaringType.FullName + " function=" + frames[i].GetMethod().Name + " FileLineNumber=" + frames[i].GetFileLineNumber();
                }
                cshook.cshook.LOG(msg);
                ret["status"] = -1;
                return ret;
            }
            ret["status"] = 0;
            return ret;
        }
        /// <summary>
        /// Lists foods within radius of (x, y), each with ID, position, Radius, Energy and a
        /// numeric type, keyed "0", "1", .... Unlike the list readers it writes no foodCnt, so
        /// consumers count the numeric keys.
        /// </summary>
        public JsonData GetNearByFoods(float x, float y,float radius)
        {
            JsonData ret = new JsonData();
            try
            {
                UnityEngine.Vector2 pos = new UnityEngine.Vector2(x, y);
                // The lookup takes only the position, so foods farther than radius from it are
                // dropped here.
                List<ISpFood> foodsNearBy = SPGame.TheGame.FoodMgr.GetNearbyFoods(pos).FindAll(f => (f.Position.x - x) * (f.Position.x - x) + (f.Position.y - y) * (f.Position.y - y) <= radius * radius);
                ISpFood[] AllFoods = new ISpFood[foodsNearBy.Count];
                foodsNearBy.CopyTo(AllFoods);
                for (int i = 0; i < AllFoods.Length; i++)
                {
                    JsonData food = new JsonData();
                    food["ID"] = AllFoods[i].ID;
                    food["PosX"] = AllFoods[i].Position.x;
                    food["PosY"] = AllFoods[i].Position.y;
                    food["Radius"] = AllFoods[i].Radius;
                    food["Energy"] = AllFoods[i].Energy;
                    // The cast sends FoodType as its underlying integer, not its name.
                    food["type"] = (int)AllFoods[i].FoodType;
                    ret[i.ToString()] = food;
                }
            }
            catch (Exception ex)
            {
                cshook.cshook.LOG(ex.ToString());
                // Same catch-site stack report as in GetAllMovableFoods_Json.
                string msg = null;
                StackTrace trace = new StackTrace(true);//当为true时才可以获取到文件和行号
                StackFrame[] frames = trace.GetFrames();
                for (int i = 0; i < frames.Length; i++)
                {
                    msg += "\r\n FileName=" + frames[i].GetFileName() + " fullname=" + frames[i].GetMethod().DeclaringType.FullName + " function=" + frames[i].GetMethod().Name + " FileLineNumber=" + frames[i].GetFileLineNumber();
                }
                cshook.cshook.LOG(msg);
                ret["status"] = -1;
                return ret;
            }
            ret["status"] = 0;
            return ret;
        }
    }
}
