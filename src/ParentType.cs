/*
 * Whether a body part has a parent part: none set, one present, or one expected but absent.
 */
public enum ParentType
{
    None,
    Present,
    Absentee,
}
