/*
 * Lazily created singleton, not a MonoBehaviour, held in a static field so it outlives scene
 * loads; it keeps the last run's figures plus the saved bests and running totals. Level code
 * passes in the run's figures through the Add methods. SaveData then merges them with the bests
 * and totals that LoadData last read, and writes the result as JSON to persistent storage.
 * LoadData has to run before SaveData; otherwise bests and totals start at zero and the file is
 * overwritten with this run's figures alone.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class gameManager  {

    private static gameManager _instance;
    /// <summary>
    /// Created on first access; the private constructor makes this the only way to get an instance.
    /// </summary>
    public static gameManager instance{ get { return _instance ?? (_instance = new gameManager()); }}


    private gameManager()
    {}

    public int currentLvl { get; private set; }
    public int speed { get; private set; }
    public int points { get; private set; }
    public int distance { get; private set; }
    public int dstry { get; private set; }
    public int bestSpeed { get; private set; }

    public int bestPoints { get; private set; }

    public int bestDistance { get; private set; }

    public int bestDstry { get; private set; }
    public int totalPoints { get; private set; }

    public int totalDistance { get; private set; }

    public int totalDstry { get; private set; }

   
    public void AddPoints(int pointsToAdd)
    {
        // Stores the value as given; levelManager passes in the run's final total.
        points = pointsToAdd;
    }

    public void AddDistance(int distanceToAdd)
    {
        distance = distanceToAdd;
    }

    public void AddSpeed(int speedToAdd)
    {
        speed = speedToAdd;
    }

    public void AddDstry(int dstryToAdd)
    {
        dstry = dstryToAdd;
    }

    public void LoadLvl(int lvlIndex)
    {
        // Reads the active scene first, so asking for the level that is already loaded does
        // nothing.
        currentLvl = SceneManager.GetActiveScene().buildIndex;
        if (currentLvl == lvlIndex) return;
        SceneManager.LoadScene(lvlIndex);
        currentLvl = lvlIndex;
    }

    public void ResetLvl()
    {
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
    }

    public void SaveData()
    {
        GameData data = new GameData();
        
        // Keeps the higher of the saved best and this run, e.g. a best of 40 and a speed of 55
        // saves 55.
        data.speed = bestSpeed < speed ? speed : bestSpeed;
        data.points = bestPoints < points ? points : bestPoints;
        data.distance = bestDistance < distance ? distance : bestDistance;
        data.dstry = bestDstry < dstry ? dstry : bestDstry;
        data.totalPoints = totalPoints + points;
        data.totalDistance = totalDistance + distance;
        data.totalDstry = totalDstry + dstry;
        File.WriteAllText(Application.persistentDataPath + "/gameData.dat", JsonUtility.ToJson(data));
    }

    public void LoadData()
    {
        if (File.Exists(Application.persistentDataPath + "/gameData.dat"))
        {
            GameData data;
            try
            {
                // Malformed JSON throws ArgumentException, which returns and leaves the current
                // values untouched.
                data = JsonUtility.FromJson<GameData>(File.ReadAllText(Application.persistentDataPath + "/gameData.dat"));
            }
            catch (System.ArgumentException)
            {
                return;
            }
            if (data == null) return;


            bestSpeed = data.speed;
            bestPoints = data.points;
            bestDistance = data.distance;
            bestDstry = data.dstry;
            totalPoints = data.totalPoints;
            totalDistance = data.totalDistance;
            totalDstry = data.totalDstry;


        }

    }


}
[System.Serializable]
class GameData
{
    public int speed;
    public int points;
    public int distance;
    public int dstry;
    public int totalPoints;
    public int totalDistance;
    public int totalDstry;
}
