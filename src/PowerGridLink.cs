using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

/// <summary>
/// Visual link mesh between two buildings in the power grid, with a particle object that shows
/// whether power flows.
/// </summary>
public class PowerGridLink
{
    private GameObject 
        m_start, 
        m_end, 
        m_link;

    private float 
        m_maxLinkDistance,
        debugTimer;

    private int 
        m_linkSides = 10;

    private float
        m_minLinkLineWidth = .5f,
        m_maxLinkLineWidth = 1.5f;

    public PowerGridLink() {}

    public PowerGridLink(GameObject _start, GameObject _end, GameObject _particles)
    {
        m_start = _start;
        m_end = _end;

        m_link = (GameObject)Object.Instantiate(_particles);

        // When both ends are built, the link is parented to the end with the higher Visibility so
        // it shows or hides with that building.
        if(m_start.GetComponent<BaseBuilding>().getIsBuilt() && m_end.GetComponent<BaseBuilding>().getIsBuilt())
        {        
            // Visibility one is invisible, the other is visible
            if( m_start.GetComponent<BaseBuilding>().Visibility > m_end.GetComponent<BaseBuilding>().Visibility )
            {
                m_link.transform.parent = m_start.transform;
            }
            else
            {
                m_link.transform.parent = m_end.transform;
            }

        }
        else if(m_start.transform.parent != null)
        {
            m_link.transform.parent = m_start.transform.parent;
        }
        else if(m_end.transform.parent != null)
        {
            m_link.transform.parent = m_end.transform.parent;
        }


        UpdateLink(_start, _end);
    }

    /// <summary>
    /// Check if the link is linked between two objects
    /// </summary>
    /// <param name="_obj1">Object 1.</param>
    /// <param name="_obj2">Object 2.</param>
    /// <returns>Will return true if the obsject 1 and 2 are linked.</returns>
    public bool CheckIfLinked(GameObject _obj1, GameObject _obj2)
    {

        // A destroyed end ends the link; the caller still has to remove it from its list.
        if( _obj1 == null || _obj2 == null)
        {
            DestroyLink();
            return false;
        }


        if(_obj1.GetInstanceID() == m_start.GetInstanceID() || _obj1.GetInstanceID() == m_end.GetInstanceID())
        {
            if(_obj2.GetInstanceID() == m_start.GetInstanceID() || _obj2.GetInstanceID() == m_end.GetInstanceID())
            {
                // Links to unbuilt buildings are regenerated each check, because a placement
                // preview can still move.
                if(!_obj1.GetComponent<BaseBuilding>().getIsBuilt() || !_obj2.GetComponent<BaseBuilding>().getIsBuilt())
                {
                    UpdateLink(_obj1, _obj2);
                }

                return true;
            }
        }
        return false;
    }

    private void UpdateLink(GameObject _start, GameObject _end)
    {
        // update link
        m_maxLinkDistance = 0.0f;
        if(_start.GetComponent<BaseBuilding>())
        {
            if(_start.GetComponent<BaseBuilding>().Power_range_radius > m_maxLinkDistance)
            {            
                m_maxLinkDistance = _start.GetComponent<BaseBuilding>().Power_range_radius;
            }
            m_minLinkLineWidth = _start.GetComponent<BaseBuilding>().Powergridline_min_size;
            m_maxLinkLineWidth = _start.GetComponent<BaseBuilding>().Powergridline_max_size;
        }
        if(_end.GetComponent<BaseBuilding>())
        {
            if(_end.GetComponent<BaseBuilding>().Power_range_radius > m_maxLinkDistance)
            {            
                m_maxLinkDistance = _end.GetComponent<BaseBuilding>().Power_range_radius;
            }
            m_minLinkLineWidth = _end.GetComponent<BaseBuilding>().Powergridline_min_size;
            m_maxLinkLineWidth = _end.GetComponent<BaseBuilding>().Powergridline_max_size;
        }


        // The points where the two forward axes come closest give a pivot; the line is bent around
        // it at the start's distance from it.
        Vector3 center = Vector3.Cross(_start.transform.forward, _end.transform.forward); //get the cross product
        Vector3 m_startPos = _start.transform.position - _start.transform.forward * (Vector3.Dot(_end.transform.forward, Vector3.Cross(center, _start.transform.position - _end.transform.position)/ Vector3.Dot(center, center))); //take the initial vector and multiple it
        float  m_angSpeed = Vector3.Distance(m_startPos, _start.transform.position);

        // The endpoints sit on the collider surfaces, not at the building centres.
        Vector3 beginPoint = (_start.transform.position) + (_end.transform.position - _start.transform.position).normalized * _start.GetComponent<BaseBuilding>().GetComponent<SphereCollider>().radius;
        Vector3 endPoint =  (_end.transform.position) + (_start.transform.position - _end.transform.position).normalized *  _end.GetComponent<BaseBuilding>().GetComponent<SphereCollider>().radius;

        Debug.DrawLine(_start.transform.position, endPoint, Color.red); //just for seeing where is command for read and debug
        Debug.DrawLine(_end.transform.position, beginPoint, Color.yellow); //just for seeing where is command for read and debug

        List<Vector3> locationList = new List<Vector3>(); //make a list to store locations

        Vector3 nextDir = Vector3.Normalize(beginPoint-endPoint); //get the first line
        float step =0.3f;
        float distance =Vector3.Distance(beginPoint,endPoint);

        // Ends closer than one step get a distance of 0, which later gives the minimum fallback
        // width.
        if (distance < step)
        {
            distance =0.0f;
        }

        locationList.Add(endPoint);//make the first point

        //update initial vector cycle
        Vector3 nextPoint = endPoint + nextDir*step; //temp variable update
        float radAngle=0.05f; //conversion treshold

        // Runs at least once, so even a very short link gets a middle point.
        do
        {
            Vector3 angle = Vector3.Normalize(nextPoint-m_startPos); //get the radian around 0,0,0
            Vector3 nextMove = m_startPos + (angle * m_angSpeed + angle*radAngle); // get the command ;)

            locationList.Add(nextMove);//make new point.
            nextPoint += nextDir*step;//update temp variable, for cycle.
        }
        while(Vector3.Distance(nextPoint,beginPoint)>=step && Vector3.Distance(nextPoint,beginPoint)<= distance);//check if distance is smaller - no there might be somewhere mistake how many times the step fit.

        locationList.Add(beginPoint); //add the last point

        // create the mesh from points
        if (m_link.GetComponent<MeshRenderer>() == null)
        {
            m_link.AddComponent<MeshRenderer>();
            m_link.AddComponent<MeshFilter>();
        }

        // The old mesh is destroyed before it is replaced, because meshes made at runtime are not
        // freed with the renderer.
        Object.Destroy(m_link.GetComponent<MeshFilter>().sharedMesh);

        float mySpan = 0.0f;

        // is building connected
        if(distance > 0 && m_maxLinkDistance > 0)
        {
            // Width shrinks toward the minimum as the link nears full range, e.g. min 0.5, max
            // 1.5, range 10, length 5 gives 0.5 + 0.5 * 1.0 = 1.0.
            mySpan = m_minLinkLineWidth + ((m_maxLinkDistance-distance)/m_maxLinkDistance) * (m_maxLinkLineWidth-m_minLinkLineWidth) ;
        }

        // Links at or past the range give zero or negative width, so a small floor keeps them
        // visible.
        if(mySpan <= 0)
        {
            mySpan =0.1f;
        }
        m_link.GetComponent<MeshFilter>().mesh = MeshGenerator.CreateMeshLine(locationList, m_linkSides, mySpan, false);
        m_link.GetComponent<MeshRenderer>().material = GameManager.GetCurrentGameManager.GetActivePlayer().GetPlayerPlanet().GetComponent<PlayerPlanetScript>().PowerGridMaterial;
    }

    // update link visualisation
    public void UpdateLinkColoring()
    {
        // As the link does not know its status of being built, we can not knot check status directly from the link
        if(m_start != null && m_end != null)
        {
            float currentDistance = Vector3.Distance(m_start.transform.position, m_end.transform.position);
            float lowerPowerGridSlotsDistance = m_start.GetComponent<BaseBuilding> ().GetLongerPowerGridDistance (m_start, m_end);
            // Links to unbuilt buildings turn the out-of-range colour in a band from the longest
            // power grid distance up to 15% beyond it.
            float upperPowerGridSlotsDistance = m_start.GetComponent<BaseBuilding> ().GetLongerPowerGridDistance (m_start, m_end) * 1.15f;

            

            // NOT BUILT
            // if the other but missing is builded then cool
            if(!m_start.GetComponent<BaseBuilding>().getIsBuilt() || !m_end.GetComponent<BaseBuilding>().getIsBuilt())
            {
                //ALl not built connection particle power off, untill we build it both ends
                EmitParticles(false);
                if(currentDistance > lowerPowerGridSlotsDistance &&  // from outside the longest
                   currentDistance < upperPowerGridSlotsDistance)   // to inside the longest + margin
                {
                    m_link.GetComponent<MeshRenderer>().material = GameManager.GetCurrentGameManager.GetActivePlayer().GetPlayerPlanet().GetComponent<PlayerPlanetScript>().PowerGridOutOfRange; 
                } 
                else
                {
                    m_link.GetComponent<MeshRenderer>().material = GameManager.GetCurrentGameManager.GetActivePlayer().GetPlayerPlanet().GetComponent<PlayerPlanetScript>().PowerGridInRange; 
                }
                return;
            }

            // Both are powered, and we have power in the grid
            if(m_start.GetComponent<BaseBuilding>().IsBuildingPowered() && m_end.GetComponent<BaseBuilding>().IsBuildingPowered())
            {
                LinkPowered(true); // sets color to power
                return;
            } 

            // One or higher is not powered
            LinkPowered(false); // Set color to inactive
        }
    }

    /// <summary>
    /// Lines color from power on to off
    /// </summary>
    /// <param name="_powered">If set to <c>true</c> _powered.</param>
    public void LinkPowered(bool _powered)
    {
        	// Setting material.color makes an instance of the material for this renderer;
        	// DestroyLink destroys that instance too.
        	if(!_powered)
			{
				m_link.GetComponent<MeshRenderer>().material.color = GameManager.GetCurrentGameManager.GetActivePlayer().GetPlayerPlanet().GetComponent<PlayerPlanetScript>().PowerGridDisabledColor;
			}
			else if(_powered)
			{
				m_link.GetComponent<MeshRenderer>().material.color = GameManager.GetCurrentGameManager.GetActivePlayer().GetPlayerPlanet().GetComponent<PlayerPlanetScript>().PowerGridEnabledColor;
			}	
        EmitParticles(_powered);
    }

    /// <summary>
    /// Destroys the link.
    /// </summary>
    public void DestroyLink()
    {
        // Only the mesh and material are destroyed here; the caller must drop the link from its
        // list.
        if(m_link != null && m_link.GetComponent<MeshFilter>().sharedMesh != null)
        {
            Object.Destroy(m_link.GetComponent<MeshFilter>().sharedMesh);
            Object.Destroy(m_link.GetComponent<MeshFilter>().renderer.material);
        }
        
        Object.Destroy(m_link);
    }

    /// <summary>
    /// Toggle the link particle emitter
    /// </summary>
    /// <param name="_enabled">Enables or disables particle emitter.</param>
    public void EmitParticles(bool _enabled)
    {
        if(m_link != null)
            m_link.GetComponent<ParticleEmitter>().emit = _enabled;
    }

    /// <summary>
    /// Get the starting building for the link
    /// </summary>
    /// <returns>The starting building for the link</returns>
    public GameObject GetStart()
    {
        if(m_start != null)
        {
            return m_start;
        }
        return null;
    }

    /// <summary>
    /// Get the ending building for the link
    /// </summary>
    /// <returns>The ending building for the link</returns>
    public GameObject GetEnd()
    {
        if(m_end != null)
        {
            return m_end;
        }
        return null;
    }
}
