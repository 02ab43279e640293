/*
 * Collects a bug report from form fields and hands it to the reporter with a screenshot option and
 * the chosen category, showing progress and results in a status text.
 */
using UnityEngine;
using UnityEngine.UI;
using ITBugReporter;
using Rewired;

public class UIScreen_BugReport : MonoBehaviour
{
    public ITBugReporterManager reporter;
    public InputField title;
    public InputField description;
    public Toggle screenshot;
    public Dropdown category;
    public InputField email;
    public Text Message;
    public Button submit;

    protected int rewiredPlayerIndex = 0;

    private void Start()
    {
        screenshot.isOn = true;
    }

    private void OnEnable()
    {
        reporter.UpdateScreenShotPreview();
    }

    public void OnSubmit()
    {
        // Title and description must both be non-empty; email may be left blank.
        if (title.text == string.Empty)
        {
            Message.text = "Please include a title";
            return;
        }

        if (description.text == string.Empty)
        {
            Message.text = "Please include a description";
            return;
        }

        ITBugReport report = new ITBugReport();
        report.Title = title.text;
        report.Description = description.text;
        report.Email = email.text;

        Message.text = "Submitting....";
        // Submit stays disabled until the reporter calls OnSendFinished back.
        submit.enabled = false;
        reporter.OnClickSubmit(report, OnSendFinished, screenshot.isOn, category.options[category.value].text);
    }

    public void OnSendFinished()
    {
        title.text = string.Empty;
        description.text = string.Empty;
        email.text = string.Empty;
        // After a send the form is cleared and the screenshot toggle is left off; Start turns it
        // on only once.
        screenshot.isOn = false;

        submit.enabled = true;

        Message.text = "Submitted!";
    }

    public void OnBack()
    {
        UIManager.Instance().screen_BugReport.gameObject.SetActive(false);
    }
}
