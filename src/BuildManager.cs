/*
 * Handles clicks for building, upgrading and removing turrets, and holds the player's money. A
 * left click over UI goes to the toggle branch, where the clicked element's grandparent, tagged
 * "toggle", picks a TurretData by the digits in its name. A left click elsewhere raycasts onto the
 * MapCube layer. An empty cube gets the selected turret if money allows, and an occupied cube
 * opens or closes the upgrade canvas. The upgrade and destroy buttons act on selectedMapCube, so
 * they depend on an earlier click on an occupied cube. Other scripts add money through the static
 * BuildInstance, which Start sets.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class BuildManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start; TdEnemy.Die pays each kill reward through it.
    /// </summary>
    public static BuildManager BuildInstance;
    /// <summary>
    /// Starts at 0, so a toggle parsed as 1 on the first click still counts as a change.
    /// </summary>
    private int preIndex;
    public TurretData[] Turrets;
    /// <summary>
    /// Stays null until a toggle is picked; clicks on empty cubes do nothing until then.
    /// </summary>
    private TurretData selectedTurret;
    private MapCube selectedMapCube;
    private Animator moneyAnimator;
    public Text moneyText;
    public int money = 300;
    public GameObject upgradeCanvas;
    public Button buttonUpgrade;

    /// <summary>
    /// Signed amount, negative to spend; no bound is checked here, so callers compare against money
    /// first. Example: 300 with change -100 gives 200 and the label "￥200".
    /// </summary>
    public void ChangeMoney(int change)
    {
        money += change;
        moneyText.text = "￥" + money;
    }

    void Start ()
    {
        BuildInstance = this;
        moneyText.text = "￥" + money;
        // Its "flick" trigger is fired whenever a build or upgrade can't be afforded.
        moneyAnimator = moneyText.GetComponent<Animator>();
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (EventSystem.current.IsPointerOverGameObject() == false)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // The ray is capped at 1000 units and masked to the MapCube layer, so only cubes
                // can be hit.
                bool isCollider = Physics.Raycast(ray, out hit, 1000, LayerMask.GetMask("MapCube"));
                if (isCollider)
                {
                    MapCube mapCube = hit.collider.GetComponent<MapCube>();
                    if (mapCube.myTurret == null)
                    {
                        if (selectedTurret == null) return;
                        if (money >= selectedTurret.buildCost)
                        {
                            ChangeMoney(-selectedTurret.buildCost);
                            mapCube.BuildTurret(selectedTurret);
                        }
                        else
                        {
                            moneyAnimator.SetTrigger("flick");
                        }
                    }
                    else
                    {
                        // A second click on the same cube while the canvas is shown closes it; any
                        // other occupied cube moves the canvas there.
                        if (mapCube == selectedMapCube && upgradeCanvas.activeInHierarchy)
                        {
                            selectedMapCube = mapCube;
                            HideUpgradeUI();
                        }
                        else
                        {
                            selectedMapCube = mapCube;
                            // The button is enabled only below level 3; at level 3 the canvas
                            // still opens but upgrading is disabled.
                            ShowUpgradeUI(mapCube.myTurret.transform.position, mapCube.curLevel < 3);
                        }

                    }
                }
            }
            else
            {
                GameObject GUIobj = OnePointColliderObject();
                if (GUIobj == null || GUIobj.tag != "toggle") return;
                // A name such as "x3" gives Substring(1) = "3", index 3 and Turrets[2]; int.Parse
                // throws if the rest of the name is not a number.
                int index = int.Parse(GUIobj.name.Substring(1));
                if (preIndex != index) 
                {
                    preIndex = index;
                    selectedTurret = Turrets[index - 1];
                }
            }

            


        }
    }

    private void ShowUpgradeUI(Vector3 pos,bool canUpgrade)
    {
        upgradeCanvas.SetActive(true);
        upgradeCanvas.transform.position = pos;
        buttonUpgrade.interactable = canUpgrade;
    }

    private void HideUpgradeUI()
    {
        upgradeCanvas.SetActive(false);
        buttonUpgrade.interactable = true;
    }

    public void OnUpgradeButtonDown()
    {
        // Level 1 pays firstUpdateCost and level 2 pays secondUpdateCost; any other level leaves
        // cost at 0.
        int cost = 0;
        if (selectedMapCube.curLevel == 1)
        {
            cost = selectedMapCube.myTurretData.firstUpdateCost;
        }
        if (selectedMapCube.curLevel == 2)
        {
            cost = selectedMapCube.myTurretData.secondUpdateCost;
        }
        if (money >= cost)
        {
            ChangeMoney(-cost);
            selectedMapCube.UpgradeTurret();
        }
        else
        {
            moneyAnimator.SetTrigger("flick");
        }
        // The canvas closes whether or not the upgrade was bought.
        HideUpgradeUI();
    }

    public void OnDestroyButtonDown()
    {
        selectedMapCube.DestroyTurret();
        // Cleared so the removed turret's cube is no longer the target of the upgrade buttons.
        selectedMapCube = null;
        HideUpgradeUI();
    }

    //获取UGUI点击的第一个物体
    public GameObject OnePointColliderObject()
    {
        // Runs a UI raycast at the mouse and returns the grandparent of the first hit. It returns
        // null when nothing is hit or the hit has no grandparent.
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> raycastResult = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerEventData, raycastResult);
        if (raycastResult.Count > 0)
        {
            if (raycastResult[0].gameObject.transform.parent != null)
            {
                if(raycastResult[0].gameObject.transform.parent.parent != null)
                {
                    return raycastResult[0].gameObject.transform.parent.parent.gameObject;
                }               
            }
        }
        return null;
    }
}
