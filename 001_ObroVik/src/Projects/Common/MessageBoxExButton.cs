/*
 * Holds the settings of one custom message-box button as plain get/set properties: its caption, a
 * value string, help text, and flags for cancel and default. No setter checks or changes its
 * input.
 */
#nullable disable

namespace ObroVik.Projects.Common;

internal class MessageBoxExButton
{
    private string _text;
    private string _value;
    private string _helpText;
    private bool _isCancelButton;
    private bool defaultButton;

    public string Text
    {
        get => _text;
        set => _text = value;
    }

    public string Value
    {
        get => _value;
        set => _value = value;
    }

    public string HelpText
    {
        get => _helpText;
        set => _helpText = value;
    }

    public bool IsCancelButton
    {
        get => _isCancelButton;
        set => _isCancelButton = value;
    }

    public bool IsDefaultButton
    {
        get => defaultButton;
        set => defaultButton = value;
    }
}
