/*
 * Builds the level select grid. Init makes one LvlButton per level, numbered from 1, and spreads
 * them over page blocks of CountInGroup buttons, with only the first block visible. OpenLevels
 * marks buttons open up to the highest level reached, or all of them when openAllLevels is set.
 * Swipe pages between blocks. LoadLevel stores the chosen level in PlayerData and loads the game
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class LevelsPopup : MonoBehaviour
{
	public RectTransform Levels;
	public LvlButton PrefabBtn;
	public GridLayoutGroup PrefabBlock;
	public List<LvlButton> lvl_buttons;
	public Button Forw;
	public Button Prew;
	[SerializeField]
	private bool openAllLevels;
	float Spacing;
	float[] buttonXposs;
	public List<GameObject> Blocks;
	public int currentBlock;
	GridLayoutGroup GLG_Block;
	public int CountLevels;
	/// <summary>
	/// Number of buttons per page block.
	/// </summary>
	public int CountInGroup = 15;

	public void Init()
	{
		Forw.interactable = true;
		Prew.interactable = false;
		lvl_buttons = new List<LvlButton>();
		GLG_Block = Instantiate<GridLayoutGroup>(PrefabBlock);
		GLG_Block.transform.SetParent(Levels);
		GLG_Block.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		GLG_Block.transform.localScale = Vector3.one;
		GLG_Block.name = "Block_" + 1;
		GLG_Block.gameObject.SetActive(true);
		Blocks.Add(GLG_Block.gameObject);
		Vector2 sizeContent = Levels.sizeDelta;
		GridLayoutGroup mainBlock = Levels.GetComponent<GridLayoutGroup>();
		int countBlocks = 1;

		for (int i = 1; i <= CountLevels; i++)
		{
			LvlButton but = Instantiate<LvlButton>(PrefabBtn);

			but.transform.SetParent(GLG_Block.transform);
			but.transform.localScale = Vector3.one;
			but.Set(i,false);
			// A new block opens after every CountInGroup-th button except the last level, so no
			// empty block is left. With 30 levels and 15 per group, i = 15 opens Block_2 and i =
			// 30 does not, giving two blocks.
			if (i % CountInGroup == 0 && i != 0 && i != CountLevels)
			{
				countBlocks++;
				GLG_Block = Instantiate<GridLayoutGroup>(PrefabBlock);
				GLG_Block.transform.SetParent(Levels);
				GLG_Block.transform.localScale = Vector3.one;
				GLG_Block.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
				GLG_Block.name = "Block_" + countBlocks;
				GLG_Block.gameObject.SetActive(false);
				Blocks.Add(GLG_Block.gameObject);
			}
			// The list index is the level number minus one, which OpenLevels relies on.
			lvl_buttons.Add(but);
		}
		OpenLevels();
	}

	public void Swipe(int dir)
	{
		currentBlock += dir;
		currentBlock = currentBlock % Blocks.Count;
		// Every block is hidden first, and then only the current one is shown. Prew and Forw
		// become non-interactable on the first and last block.
		foreach (GameObject block in Blocks)
		{
			block.SetActive(false);
		}

		Blocks[currentBlock].SetActive(true);
		Prew.interactable = !(currentBlock == 0);
		Forw.interactable = !(currentBlock == Blocks.Count - 1);
	}

	public void OpenLevels()
	{
		int count = 0;
		if (openAllLevels)
		{
			count = CountLevels;
		}
		else
		{
			count = PlayerData.Instance.highestLevel;
		}

		for (int i = 0; i < CountLevels; i++)
		{
			// highestLevel counts levels, so with highestLevel 3 the buttons for levels 1 to 3
			// (indices 0 to 2) open.
			if (i < count)
				lvl_buttons[i].Open = true;
			else
				lvl_buttons[i].Open = false;
		}
	}

	public void LoadLevel(int lvl)
	{
		PlayerData.Instance.missionLevel = lvl;
		Loading.LoadLevel("game");

	}

	[ContextMenu("Clear")]
	public void ClearData()
	{
		// Deletes every saved PlayerPrefs key, not only level progress. It can be run from the
		// component's context menu in the editor.
		PlayerPrefs.DeleteAll();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
		}
	}

	public void Quit()
	{
		Application.Quit();
	}

	public void Show()
	{
		GetComponent<Popup>().Show();
	}
	public void Close()
	{
		GetComponent<Popup>().Close();
	}
}
