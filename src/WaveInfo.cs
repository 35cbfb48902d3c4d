/*
 * Describes one wave as a list of per-type enemy counts plus a tutorial class name, which is empty
 * by default. AddEnemy raises the count of a matching type or adds a new entry with count 1.
 * GetCountForType returns the first matching count, or 0 if there is none.
 */
using System.Collections.Generic;

public class WaveInfo
{
	public WaveInfo()
	{
		enemyInfoList = new List<WaveEnemyInfo>();
		tutoClassName = string.Empty;
	}

	public List<WaveEnemyInfo> enemyInfoList
	{
		get;
		set;
	}

	public string tutoClassName
	{
		get;
		set;
	}

	public int GetCountForType(string type)
	{
		int count = 0;
		foreach (WaveEnemyInfo enemyInfo in enemyInfoList)
		{
			if (string.Equals(enemyInfo.type, type))
			{
				count = enemyInfo.count;
				break;
			}
		}
		return count;
	}

	public void AddEnemy(string type, int level)
	{
		bool found = false;
		foreach (WaveEnemyInfo enemyInfo in enemyInfoList)
		{
			// Only the count grows here, so a type keeps the level it was first added with.
			if (string.Equals(enemyInfo.type, type))
			{
				found = true;
				enemyInfo.count++;
				break;
			}
		}
		if (!found)
		{
			WaveEnemyInfo waveEnemyInfo = new WaveEnemyInfo(1, type, level);
			enemyInfoList.Add(waveEnemyInfo);
		}
	}
}
