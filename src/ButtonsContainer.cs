using System.Collections.Generic;

/// <summary>
/// Registry of the UiButtons that form one exclusive group.
/// </summary>
public static class ButtonsContainer
{
    private static readonly List<UiButton> _buttons = new List<UiButton>();

    public static void Registry(UiButton button)
    {
        if (!_buttons.Contains(button))
            _buttons.Add(button);
    }

    public static IEnumerable<UiButton> GetButtons()
    {
        _buttons.RemoveAll(b => b == null);
        return _buttons.ToArray();
    }
}
