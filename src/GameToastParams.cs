/*
 * A value-type bundle of a toast's title, message, path and gradient colours for each text.
 */
using UnityEngine;

struct GameToastParams
{
    public string Title;
    public string Message;
    public string path;
    public UIGradient.GradientColors TitleGradient;
    public UIGradient.GradientColors MessageGradient;
}
