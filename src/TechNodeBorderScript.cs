/*
 * Recolours a tech node's border sprite and stretches its height to span a number of nodes.
 */
using UnityEngine;

public class TechNodeBorderScript : MonoBehaviour
{
    private UISprite techNodeBorderIcon;
    private float borderHeight = 30f;

    private void Awake()
    {
        techNodeBorderIcon = GetComponent<UISprite>();
    }

    public void SetNodeBorderColor(Color statusColor)
    {
        techNodeBorderIcon.color = statusColor;
    }

    public void SetNodeBorderHeight(int nodeCount)
    {
        // Height is one 30-unit step plus one step per node: 3 nodes give 30 + 90 = 120.
        techNodeBorderIcon.transform.localScale = new Vector3(techNodeBorderIcon.transform.localScale.x, borderHeight + borderHeight * nodeCount, techNodeBorderIcon.transform.localScale.z);
    }
}
