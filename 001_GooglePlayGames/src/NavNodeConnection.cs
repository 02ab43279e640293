/*
 * A path from one NavNode to another, shown by a MetaArrow and handed to the MetaWorldCamera when
 * the arrow is clicked. Written by issue "Walk the meta world".
 */
public class NavNodeConnection
{
}
