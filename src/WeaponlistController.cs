/*
 * Builds a scrollable list of buttons, one for each weapon building on the current player's
 * planet. CreateWeaponList runs the whole rebuild: it collects the buildings that carry a
 * BuildingWeaponSystemScript, destroys this object's old children, then clones a fresh grid and
 * fills it with buttons ordered railgun, laser, missile. Each button is numbered within its own
 * weapon type and kept in m_weaponButtonList. The two Update methods walk that list to refresh the
 * buttons, so they do nothing until the first rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponlistController : MonoBehaviour
{
    public GameObject WeaponlistButton;
    /// <summary>
    /// Overwritten with this object in Awake, so the new grid and the children destroyed on rebuild
    /// both sit under this object.
    /// </summary>
    public GameObject WeaponlistParent;
    /// <summary>
    /// Prefab cloned as a new child on every rebuild; the buttons are parented to that clone.
    /// </summary>
    public GameObject WeaponlistGrid;
    public GameObject WeaponPowerBar;

    /// <summary>
    /// Weapon buildings in the order the planet's building list holds them; that position later
    /// breaks ties when sorting.
    /// </summary>
    private List<GameObject> m_playerWeaponlist;
    private List<SortableWeaponList> m_sortedWeaponList;
    private List<GameObject> m_weaponButtonList;

    private void Awake()
    {
        m_playerWeaponlist = new List<GameObject>();
        m_sortedWeaponList = new List<SortableWeaponList>();
        m_weaponButtonList = new List<GameObject>();
        WeaponlistParent = this.gameObject;
    }

    public void CreateWeaponList()
    {
        gameObject.GetComponent<UIDraggablePanel>().ResetPosition();
        buildWeaponList();
        // Runs before the new grid is added, so the loop over this object's children removes only
        // the previous grid and buttons; calling it after createWeaponlistButtons would destroy
        // the fresh grid too.
        destroyOldWeaponButtons();
        createWeaponlistButtons();
    }

    public void UpdateWeaponButtonColors()
    {
        for (int i = 0; i < m_weaponButtonList.Count; i++)
        {
            m_weaponButtonList[i].GetComponent<WeaponlistButtonScript>().UpdateWeaponButtonState();
        }
    }

    public void UpdateWeaponButtonResourceColors()
    {
        for (int i = 0; i < m_weaponButtonList.Count; i++)
        {
            m_weaponButtonList[i].GetComponent<WeaponlistButtonScript>().CheckWeaponResources();
        }
    }

    private void buildWeaponList()
    {		
        try
        {
            // With no current player the old list is kept rather than cleared, so the rebuild
            // shows the previous weapons.
            if (GUI_Manager.GetInstance().GetCurrentPlayer() != null)
            {
                List<GameObject> ListOfAllBuildings = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerPlanet().GetComponent<CelestialBody>().GetBuildinglist();
                m_playerWeaponlist.Clear();
        		
                for (int i = 0; i < ListOfAllBuildings.Count; i++)
                {
                    if (ListOfAllBuildings[i].GetComponent<BuildingWeaponSystemScript>() != null)
                    {
                        m_playerWeaponlist.Add(ListOfAllBuildings[i]);
                    }
                }
            }
        }
        catch (System.Exception e)
        {	
            // A failure is only logged, and the list keeps whatever buildings were added before
            // it.
            Debug.Log("Something went wrong when using building list. " + e.Message + e.StackTrace);
        }
    }

    private void createWeaponlistButtons()
    {
        try
        {
            int railGun = 0;
            int laser = 0;
            int missile = 0;

            m_weaponButtonList.Clear();

            // The fresh grid is placed at local offset (30, 70, 0) inside this object.
            GameObject newWeaponlistGrid = NGUITools.AddChild(WeaponlistParent, WeaponlistGrid);
            newWeaponlistGrid.transform.localPosition = new Vector3(30, 70, 0);

            sortWeaponList();

            for (int i = 0; i < m_sortedWeaponList.Count; i++)
            {
                GameObject newWeaponButton = NGUITools.AddChild(newWeaponlistGrid, WeaponlistButton);
                if (newWeaponButton == null)
                {
                    Debug.Log("newWeaponbutton is null.");
                }

                newWeaponButton.GetComponent<WeaponlistButtonScript>().SetWeaponObjectToButton(m_sortedWeaponList[i].BuildingReference);

                // Counters run separately per type, so buildings sorted as railgun, railgun, laser
                // get the numbers 1, 2, 1. A type outside these three gets no number.
                if (m_sortedWeaponList[i].WeaponType == Interplanetary.BuildingType.WEAPON_RAILGUN)
                {
                    railGun++;
                    newWeaponButton.GetComponent<WeaponlistButtonScript>().SetWeaponListNumber(railGun);
                }
                if (m_sortedWeaponList[i].WeaponType == Interplanetary.BuildingType.WEAPON_LASER)
                {
                    laser++;
                    newWeaponButton.GetComponent<WeaponlistButtonScript>().SetWeaponListNumber(laser);
                }
                if (m_sortedWeaponList[i].WeaponType == Interplanetary.BuildingType.WEAPON_MISSILE)
                {
                    missile++;
                    newWeaponButton.GetComponent<WeaponlistButtonScript>().SetWeaponListNumber(missile);
                }

                newWeaponButton.GetComponent<WeaponlistButtonScript>().SetWeaponlistButtonStartingPos(newWeaponButton.transform.localPosition);
                m_weaponButtonList.Add(newWeaponButton);
            }

            newWeaponlistGrid.GetComponent<UIGrid>().repositionNow = true;
            newWeaponlistGrid.GetComponent<UIGrid>().Reposition();
        }
        catch (System.Exception e)
        {
            Debug.Log("Something went wrong when creating weaponlistboxes. " + e.Message + " " + e.StackTrace);
        }
    }

    private void sortWeaponList()
    {
        m_sortedWeaponList.Clear();

        for (int i = 0; i < m_playerWeaponlist.Count; i++)
        {
            // Types other than the three weapons keep 0 and so sort ahead of railguns.
            int sortOrder = 0;

            if (m_playerWeaponlist[i].GetComponent<BuildingWeaponSystemScript>().BuildingType == Interplanetary.BuildingType.WEAPON_RAILGUN)
                sortOrder = 1;
            else if (m_playerWeaponlist[i].GetComponent<BuildingWeaponSystemScript>().BuildingType == Interplanetary.BuildingType.WEAPON_LASER)
                sortOrder = 2;
            else if (m_playerWeaponlist[i].GetComponent<BuildingWeaponSystemScript>().BuildingType == Interplanetary.BuildingType.WEAPON_MISSILE)
                sortOrder = 3;

            // Passing i as WeaponNumber keeps the building-list position for ordering within a
            // type.
            SortableWeaponList temp = new SortableWeaponList(m_playerWeaponlist[i], m_playerWeaponlist[i].GetComponent<BuildingWeaponSystemScript>().BuildingType, i, sortOrder);

            m_sortedWeaponList.Add(temp);
        }

        m_sortedWeaponList.Sort(sortAsWeaponList);
    }

    /// <summary>
    /// Compares by sortOrder when the types differ and by original index otherwise, returning the
    /// sign of the difference. Example: a railgun at index 4 against a laser at index 1 gives
    /// Sign(1 - 2) = -1, so the railgun comes first.
    /// </summary>
    int sortAsWeaponList(SortableWeaponList a, SortableWeaponList b)
    {
        if (a.WeaponType == b.WeaponType)
        {
            return (int)Mathf.Sign(a.WeaponNumber - b.WeaponNumber);
        }
        else
        {
            return (int)Mathf.Sign(a.sortOrder - b.sortOrder);
        }
    }

    private void destroyOldWeaponButtons()
    {
        try
        {
            foreach (Transform child in this.transform)
            {
                Destroy(child.gameObject);
            }
        }
        catch
        {
            Debug.Log("Something went wrong");
        }
    }
}

/// <summary>
/// Pairs a weapon building with the type, original list index and type priority that
/// sortAsWeaponList orders by.
/// </summary>
public class SortableWeaponList
{
    public GameObject BuildingReference { get; set; }
    public Interplanetary.BuildingType WeaponType { get; set; }
    public int WeaponNumber { get; set; }
    public int sortOrder { get; set; }

    public SortableWeaponList(GameObject building, Interplanetary.BuildingType name, int buildNumber, int sortPriority)
    {
        BuildingReference = building;
        WeaponType = name;
        WeaponNumber = buildNumber;
        sortOrder = sortPriority;
    }
}
