/*
 * Rebuilds a grid of level buttons. RespawnButtons removes every existing child of the grid, then
 * instantiates totalLevels buttons from buttonPrefab and stores them in MenuController's
 * missionButtons array in level order. ExecuteInEditMode lets the component run in the editor as
 * well.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VALRABEX.Template
{
    [ExecuteInEditMode]
    public class LevelsGridPopup : MonoBehaviour
    {
        [Header("Levels")]
        public GridLayoutGroup grid;
        public bool showStars;
        public bool allAvaliable;

        public int totalLevels;

        public LevelButton buttonPrefab;
        public int startId;

        [SerializeField]
        public System.Action otherActions;

        public int buttonSize = 240;

        protected void Awake()
        {
        }

        public void RespawnButtons()
        {
            // Children are collected before any is destroyed, because destroying them while
            // walking child indices would shift the remaining ones; DestroyImmediate also works in
            // edit mode.
            GameObject[] items = new GameObject[grid.transform.childCount];

            for (int i = 0; i < items.Length; i++)
                items[i] = grid.transform.GetChild(i).gameObject;

            foreach (GameObject item in items)
                DestroyImmediate(item);

            MenuController.Instance.missionButtons = new LevelButton[totalLevels];

            for (int i = 0; i < totalLevels; i++)
            {
                MenuController.Instance.missionButtons[i] = AddLevelButton(i);
            }
            
        }


        protected LevelButton AddLevelButton(int levelIndex)
        {
            if (buttonPrefab == null)
            {
                Debug.LogError("Добавьте префаб кнопки");
                // Without a prefab this logs an error and returns null, which leaves that
                // missionButtons entry null.
                return null;
            }

            LevelButton levelButton = Instantiate(buttonPrefab);
            // Passing false keeps the button's local layout values instead of its world position.
            // The name is 1-based, so index 0 becomes LevelButton 1, while Set receives the
            // 0-based index.
            levelButton.transform.SetParent(grid.transform, false);
            levelButton.transform.SetSiblingIndex(levelIndex);
            levelButton.name = "LevelButton " + (levelIndex + 1);            
            levelButton.GetComponent<LevelButton>().Set(levelIndex);

            return levelButton;
        }


    }
}
