/*
 * A ground cell that holds at most one turret and its level: 0 empty, 1 built, then 2 and 3 after
 * upgrades. BuildManager charges the player, then calls BuildTurret, UpgradeTurret or
 * DestroyTurret. Each of these spawns the turret and a one-second effect at the cube's position,
 * raised by the renderer's height. Hovering tints an empty cube red.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapCube : MonoBehaviour {
    [HideInInspector]
    public GameObject myTurret;
    public TurretData myTurretData;
    public GameObject normalBuildEffect;
    public GameObject upgradeEffect;
    public GameObject destroyEffect;
    private Renderer myRender;
    public int curLevel = 0;
    private float difY;
    // Use this for initialization
    void Start()
    {
        myRender = GetComponent<Renderer>();
        // Height of the renderer's bounds, used as the upward offset for every spawned turret and
        // effect.
        difY = myRender.bounds.size.y;
    }

    public void BuildTurret(TurretData data)
    {
        myTurret = Instantiate(data.turretPrefab, transform.position + new Vector3(0f, difY, 0f), Quaternion.identity);
        myTurretData = data;
        curLevel++;
        GameObject effect = Instantiate(normalBuildEffect, transform.position + new Vector3(0f, difY, 0f), Quaternion.identity);
        Destroy(effect, 1);
    }

    public void UpgradeTurret()
    {
        // The old model is removed first. Level 1 then takes turretFirstUpdatePrefab and level 2
        // takes turretSecondUpdatePrefab, and curLevel becomes 2 or 3.
        Destroy(myTurret);
        if (curLevel == 1)
        {
            myTurret = Instantiate(myTurretData.turretFirstUpdatePrefab, transform.position + new Vector3(0f, difY, 0f), Quaternion.identity);
        }
        if (curLevel == 2)
        {
            myTurret = Instantiate(myTurretData.turretSecondUpdatePrefab, transform.position + new Vector3(0f, difY, 0f), Quaternion.identity);
        }
        curLevel++;
        GameObject effect = Instantiate(upgradeEffect, transform.position + new Vector3(0f, difY, 0f), Quaternion.identity);
        Destroy(effect, 1);
    }

    public void DestroyTurret()
    {
        Destroy(myTurret);
        // Reset so the next BuildTurret starts again at level 1.
        curLevel = 0;
        myTurret = null;
        myTurretData = null;
        GameObject effect = Instantiate(destroyEffect, transform.position + new Vector3(0f, difY, 0f), Quaternion.identity);
        Destroy(effect, 1);
    }

    void OnMouseEnter()
    {
        // Only an empty cube that is not under UI turns red; OnMouseExit always restores white.
        if (myTurret == null &&! EventSystem.current.IsPointerOverGameObject())
        {
            myRender.material.color = Color.red;
        }
    }
    void OnMouseExit()
    {
        myRender.material.color = Color.white;
    }
}
