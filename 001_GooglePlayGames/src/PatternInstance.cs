/*
 * One place on a grid where a HexPattern was found. Written by issue "Tend the meta garden".
 */
public class PatternInstance
{
}
