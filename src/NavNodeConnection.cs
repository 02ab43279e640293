/*
 * A path from one NavNode to another, shown by a MetaArrow and handed to the MetaWorldCamera when
 * the arrow is clicked.
 */
[System.Serializable]
public class NavNodeConnection
{
    public NavNode targetNode;
    public MetaArrow arrow;
}
