/*
 * Spawns power-up pickups at brick positions by weighted random choice. Awake loads seven
 * per-level percentage tables. InitRandomNum turns the current level's entry into cumulative
 * thresholds for waves 1–3, and it must run before Launch, which reads that table by the current
 * wave. Launch rolls 0–100 and takes the first threshold that is not below the roll. In wave 3 of
 * levels 3–5, CheckCurLevel swaps the first of the first four tool types for a fixed bundle, once
 * per InitRandomNum. Spawned tools are parented to this object, so Init and ClearScene can despawn
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CNBData;
using CNBGameModel;

namespace CNBGame {
public class CNBGameToolsLauncher : MonoSingleton<CNBGameToolsLauncher> {
	/// <summary>
	/// Must equal the number of tables, the seven fields filled in InitRandomNum and the branches
	/// in Launch, because the loops in GetCurGameToolsPercent index all seven.
	/// </summary>
	const int GameToolCount = 7;
	/// <summary>
	/// Set once the special bundle has dropped; only InitRandomNum clears it, so the bundle drops
	/// at most once per call to InitRandomNum.
	/// </summary>
	bool _isDropSpecialTool = false;
	/// <summary>
	/// Keyed by level thresholds. GetCurGameToolsPercent searches only this table's keys, so the
	/// other six tables need the same keys.
	/// </summary>
	Dictionary<int,PNBGameToolModel> _fireSpeedPercentDic;
	Dictionary<int,PNBGameToolModel> _coinPercentDic;
	Dictionary<int,PNBGameToolModel> _powerPercentDic;
	Dictionary<int,PNBGameToolModel> _reducePlaneSpeedPercentDic;
	Dictionary<int,PNBGameToolModel> _reduceBrickSpeedPercentDic;
	Dictionary<int,PNBGameToolModel> _addBrickSpeedPercentDic;
	Dictionary<int,PNBGameToolModel> _addBrickSizePercentDic;
	/// <summary>
	/// Keys 1–3 are wave numbers and values hold cumulative thresholds; it stays null until
	/// InitRandomNum runs.
	/// </summary>
	Dictionary<int,PNBGameToolsPercentModel> _allToolsInGamePercentDic;

	void Awake() {
		instance = this;
		_fireSpeedPercentDic = Singleton<PNBGameToolModelManager>.Instance.GetGameToolModel(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("GameTool/PNBToolFireSpeedConfig"));
		_coinPercentDic = Singleton<PNBGameToolModelManager>.Instance.GetGameToolModel(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("GameTool/PNBToolCoinConfig"));
		_powerPercentDic = Singleton<PNBGameToolModelManager>.Instance.GetGameToolModel(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("GameTool/PNBToolPowerConfig"));
		_reduceBrickSpeedPercentDic = Singleton<PNBGameToolModelManager>.Instance.GetGameToolModel(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("GameTool/PNBToolReduceBrickSpeedConfig"));
		_reducePlaneSpeedPercentDic = Singleton<PNBGameToolModelManager>.Instance.GetGameToolModel(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("GameTool/PNBToolReducePlaneSpeedConfig"));
		_addBrickSpeedPercentDic = Singleton<PNBGameToolModelManager>.Instance.GetGameToolModel(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("GameTool/PNBToolAddBrickSpeedConfig"));
		_addBrickSizePercentDic = Singleton<PNBGameToolModelManager>.Instance.GetGameToolModel(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("GameTool/PNBToolAddBrickSizeConfig"));
	}

	public void LaunchFromNormalBrick(Vector2 position) {
		Launch(position);
	}

	public void InitRandomNum() {
		_isDropSpecialTool = false;
		// curPercent[w][t] is the running total for wave w+1 up to tool t, in the same tool order
		// as the if-chain in Launch.
		var curPercent = GetCurGameToolsPercent();
		_allToolsInGamePercentDic = new Dictionary<int,PNBGameToolsPercentModel> {
			{1,new PNBGameToolsPercentModel{FireSpeedPercent = curPercent[0][0],CoinPercent = curPercent[0][1],PowerPercent = curPercent[0][2],ReduceBrickSpeedPercent = curPercent[0][3],ReducePlaneSpeedPercent =curPercent[0][4],AddBrickSpeedPercent = curPercent[0][5],AddBrickSizePercent = curPercent[0][6]}},
			{2,new PNBGameToolsPercentModel{FireSpeedPercent = curPercent[1][0],CoinPercent = curPercent[1][1],PowerPercent = curPercent[1][2],ReduceBrickSpeedPercent = curPercent[1][3],ReducePlaneSpeedPercent =curPercent[1][4],AddBrickSpeedPercent = curPercent[1][5],AddBrickSizePercent = curPercent[1][6]}},
			{3,new PNBGameToolsPercentModel{FireSpeedPercent = curPercent[2][0],CoinPercent = curPercent[2][1],PowerPercent = curPercent[2][2],ReduceBrickSpeedPercent = curPercent[2][3],ReducePlaneSpeedPercent =curPercent[2][4],AddBrickSpeedPercent = curPercent[2][5],AddBrickSizePercent = curPercent[2][6]}}
		};
	}

	public void Launch(Vector2 position) {
		// Example: Stage1 percents 10, 5, 5 give thresholds 10, 15, 20, so a roll of 12 picks
		// coins. If the seven percents add up to less than 100, rolls above the last threshold
		// drop nothing.
		float value = UnityEngine.Random.Range(0f,100f);
		int isLeft = UnityEngine.Random.Range(0,2);
		int curStage = MonoSingleton<CNBBrickLauncher>.Instance.GetCurrentWave();
		// Throws if InitRandomNum has not run or if the wave is outside 1–3.
		var toolsPercent = _allToolsInGamePercentDic[curStage];
		if(value <= toolsPercent.FireSpeedPercent) {
			CheckCurLevel(GamePropType.FireSpeed,position,isLeft);

		} else if(value <= toolsPercent.CoinPercent) {
			CheckCurLevel(GamePropType.Coins,position,isLeft);

		} else if(value <= toolsPercent.PowerPercent) {
			CheckCurLevel(GamePropType.Power,position,isLeft);

		} else if(value <= toolsPercent.ReduceBrickSpeedPercent) {
			CheckCurLevel(GamePropType.ReduceBrickSpeed,position,isLeft);
		} else if(value <= toolsPercent.ReducePlaneSpeedPercent) {
            // The last three types skip CheckCurLevel, so they never trigger the special bundle.
            LaunchGameTool(GamePropType.ReducePlaneSpeed,position);
		} else if(value <= toolsPercent.AddBrickSpeedPercent) {
			LaunchGameTool(GamePropType.AddBrickSpeed,position);
		} else  if(value <= toolsPercent.AddBrickSizePercent) {
			LaunchGameTool(GamePropType.AddBrickSize,position);
		}
	}

	void LaunchGameTool(GamePropType type,Vector2 position) {
		// With worldPositionStays false, the spawned transform keeps its current local values
		// instead of holding its world placement under the new parent.
		var tool = TrashMan.spawn(CNBGameViewConst.GameTool,position);
		tool.transform.SetParent(transform,false);
		tool.GetComponent<CNBGameTool>().Launch(type, 0);
	}

	/// <summary>
	/// Each pass takes child 0, because each despawned child is expected to leave this transform.
	/// The count is read first, so the loop runs once per original child.
	/// </summary>
	public void Init() {
		int childCount = transform.childCount;
		if(childCount > 0) {
			for(int i=0;i < childCount;i++) {
				var childObj = transform.GetChild(0);
				TrashMan.despawn(childObj.gameObject);
			}
		}
	}

	public void ClearScene() {
		int childCount = transform.childCount;
		if(childCount > 0) {
			for(int i=0;i < childCount;i++) {
				var childObj = transform.GetChild(0);
				TrashMan.despawn(childObj.gameObject);
			}
		}
	}

	float[][] GetCurGameToolsPercent() {
		int curGameLevel = MonoSingleton<CNBGameController>.Instance.CurrentGameLevel;
		foreach(var data in _fireSpeedPercentDic) {
			if(curGameLevel <= data.Key) {
				curGameLevel = data.Key;
				break;
			}
		}
		// The list order must match the field order in InitRandomNum and the branch order in
		// Launch.
		var toolPercentList = new List<PNBGameToolModel> {_fireSpeedPercentDic[curGameLevel],_coinPercentDic[curGameLevel],_powerPercentDic[curGameLevel],_reduceBrickSpeedPercentDic[curGameLevel],_reducePlaneSpeedPercentDic[curGameLevel],_addBrickSpeedPercentDic[curGameLevel],_addBrickSizePercentDic[curGameLevel]};
		float[][] percentArr = new float[3][];
		percentArr[0] = new float[GameToolCount];
		percentArr[1] = new float[GameToolCount];
		percentArr[2] = new float[GameToolCount];
		// Each wave's running total restarts at 0, so each wave's thresholds are separate percent
		// scales compared against the 0–100 roll.
		float cumulativePercent = 0;
		for(int i = 0;i < GameToolCount;i ++) {
			cumulativePercent += toolPercentList[i].Stage1Percent;
			percentArr[0][i] = cumulativePercent;
		}
		cumulativePercent = 0;
		for(int i = 0;i < GameToolCount;i ++) {
			cumulativePercent += toolPercentList[i].Stage2Percent;
			percentArr[1][i] = cumulativePercent;
		}
		cumulativePercent = 0;
		for(int i = 0;i < GameToolCount;i ++) {
			cumulativePercent += toolPercentList[i].Stage3Percent;
			percentArr[2][i] = cumulativePercent;
		}
		return percentArr;
	}

	void CheckCurLevel(GamePropType type,Vector3 position,int isLeft) {
		int curLevel = MonoSingleton<CNBGameController>.Instance.CurrentGameLevel;
		// Special drops happen only in wave 3; in any other wave the level is forced to 0, which
		// falls to the plain spawn.
		if(MonoSingleton<CNBBrickLauncher>.Instance.GetCurrentWave () != 3) {
			curLevel = 0;
		}
		switch(curLevel) {
		case 3:
			Level3SpecialDrop(type,position);
			break;
		case 4:
			Level4SpecialDrop(type,position);
			break;
		case 5:
			Level5SpecialDrop(type,position);
			break;
		default:
			LaunchGameTool(type,position);
			break;
		}
	}

	/// <summary>
	/// The first call drops fire speed at the hit point, power at +80,+80 and reduce brick speed at
	/// −80,−80, and the rolled type is discarded. Later calls spawn the rolled type.
	/// </summary>
	void Level3SpecialDrop(GamePropType type,Vector3 position) {
		if(!_isDropSpecialTool) {
			var powerObjPos = new Vector3(position.x + 80,position.y + 80,position.z);
			var slowObjPos = new Vector3(position.x - 80,position.y - 80,position.z);
			LaunchGameTool(GamePropType.FireSpeed,position);
			LaunchGameTool(GamePropType.Power,powerObjPos);
			LaunchGameTool(GamePropType.ReduceBrickSpeed,slowObjPos);
			_isDropSpecialTool = true;
		} else {
			LaunchGameTool(type,position);
		}
	}

	/// <summary>
	/// The level 4 bundle has fire speed above, power at the point and coins below, using the same
	/// ±80 offsets.
	/// </summary>
	void Level4SpecialDrop(GamePropType type,Vector3 position) {
		if(!_isDropSpecialTool) {
			var fireSpeedObjPos = new Vector3(position.x + 80,position.y + 80,position.z);
			var coinObjPos = new Vector3(position.x - 80,position.y - 80,position.z);
			LaunchGameTool(GamePropType.FireSpeed,fireSpeedObjPos);
			LaunchGameTool(GamePropType.Power,position);
			LaunchGameTool(GamePropType.Coins,coinObjPos);
			_isDropSpecialTool = true;
		} else {
			LaunchGameTool(type,position);
		}
	}

	/// <summary>
	/// The level 5 bundle is two tools: fire speed offset by +80,+80 and power at the hit point.
	/// </summary>
	void Level5SpecialDrop(GamePropType type,Vector3 position) {
		if(!_isDropSpecialTool) {
			var fireSpeedObjPos = new Vector3(position.x + 80,position.y + 80,position.z);
			LaunchGameTool(GamePropType.FireSpeed,fireSpeedObjPos);
			LaunchGameTool(GamePropType.Power,position);
			_isDropSpecialTool = true;
		} else {
			LaunchGameTool(type,position);
		}
	}
}
}
