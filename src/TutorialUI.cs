/*
 * Holds the five tutorial tabs and switches between them. InitTutorialWithType maps the enum to
 * the matching tab and calls its InitThisTutorial. That call returns here through
 * SetTutorialToActive so that only that tab is highlighted. The tab list is filled lazily on the
 * first InitTutorialWithType call. If SetTutorialToActive runs before that, its loop clears
 * nothing, but the matching tab is still set active.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialUI : MonoBehaviour {

    public GameObject basicTutorial;
    public GameObject NavigationTutorial;
    public GameObject BuildingTutorial;
    public GameObject TargetingTutorial;
    public GameObject IntelligenceTutorial;

    /// <summary>
    /// The five tab objects in a fixed order, used only to switch every tab off; filled by
    /// buildTutorialList.
    /// </summary>
    private List<GameObject> m_tutorials = new List<GameObject>();

    /// <summary>
    /// True until the first InitTutorialWithType call builds m_tutorials.
    /// </summary>
    private bool m_firstInit = true;

    public enum TutorialType { Basics, Building, Navigation, Targeting, Intelligence };

    public void InitTutorialWithType(TutorialType tutorial) {
        if (m_firstInit) {
            buildTutorialList();
            m_firstInit = false;
        }
        if (tutorial == TutorialType.Basics) {
            basicTutorial.GetComponent<TutorialTabButtonScript>().InitThisTutorial();
        } else if (tutorial == TutorialType.Building) {
            BuildingTutorial.GetComponent<TutorialTabButtonScript>().InitThisTutorial();
        } else if (tutorial == TutorialType.Navigation) {
            NavigationTutorial.GetComponent<TutorialTabButtonScript>().InitThisTutorial();
        } else if (tutorial == TutorialType.Targeting) {
            TargetingTutorial.GetComponent<TutorialTabButtonScript>().InitThisTutorial();
        } else if (tutorial == TutorialType.Intelligence) {
            IntelligenceTutorial.GetComponent<TutorialTabButtonScript>().InitThisTutorial();
        }
    }

    /// <summary>
    /// Same dispatch as the overload above, but the tab opens at pageNumber, which also becomes its
    /// stored page for later openings.
    /// </summary>
    public void InitTutorialWithType(TutorialType tutorial, int pageNumber) {
        if (m_firstInit) {
            buildTutorialList();
            m_firstInit = false;
        }
        if (tutorial == TutorialType.Basics) {
            basicTutorial.GetComponent<TutorialTabButtonScript>().InitThisTutorial(pageNumber);
        } else if (tutorial == TutorialType.Building) {
            BuildingTutorial.GetComponent<TutorialTabButtonScript>().InitThisTutorial(pageNumber);
        } else if (tutorial == TutorialType.Navigation) {
            NavigationTutorial.GetComponent<TutorialTabButtonScript>().InitThisTutorial(pageNumber);
        } else if (tutorial == TutorialType.Targeting) {
            TargetingTutorial.GetComponent<TutorialTabButtonScript>().InitThisTutorial(pageNumber);
        } else if (tutorial == TutorialType.Intelligence) {
            IntelligenceTutorial.GetComponent<TutorialTabButtonScript>().InitThisTutorial(pageNumber);
        }
    }


    /// <summary>
    /// Clears before adding, so a repeat call still leaves exactly five entries with no duplicates;
    /// the null check recreates the list if the field has been set to null.
    /// </summary>
    private void buildTutorialList() {
        if (m_tutorials == null) {
            m_tutorials = new List<GameObject>();
        }
        m_tutorials.Clear();
        m_tutorials.Add(basicTutorial);
        m_tutorials.Add(BuildingTutorial);
        m_tutorials.Add(NavigationTutorial);
        m_tutorials.Add(TargetingTutorial);
        m_tutorials.Add(IntelligenceTutorial);
    }

    /// <summary>
    /// Turns every listed tab off, then turns on the first of the five, in this chain's order,
    /// whose GameObject name equals name. A name that matches none leaves all tabs inactive. If two
    /// tabs share a name, only the earlier one is activated.
    /// </summary>
    public void SetTutorialToActive(string name) {
        for (int i = 0; i < m_tutorials.Count; i++) {
            m_tutorials[i].GetComponent<TutorialTabButtonScript>().SetAsActive(false);
        }
        if (name == basicTutorial.gameObject.name) {
            basicTutorial.GetComponent<TutorialTabButtonScript>().SetAsActive(true);
        } else if (name == BuildingTutorial.gameObject.name) {
            BuildingTutorial.GetComponent<TutorialTabButtonScript>().SetAsActive(true);
        } else if (name == NavigationTutorial.gameObject.name) {
            NavigationTutorial.GetComponent<TutorialTabButtonScript>().SetAsActive(true);
        } else if (name == TargetingTutorial.gameObject.name) {
            TargetingTutorial.GetComponent<TutorialTabButtonScript>().SetAsActive(true);
        } else if (name == IntelligenceTutorial.gameObject.name) {
            IntelligenceTutorial.GetComponent<TutorialTabButtonScript>().SetAsActive(true);
        }
    }

}
