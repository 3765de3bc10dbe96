/*
 * Provides a toggleable on-screen text prompt for typed answers. Update toggles it with Tab, Left
 * Shift, backquote or 1 and collects letters and spaces while it is open. Enter checks the text
 * against up to three expected words, sets isCorrect, shows the correct or wrong prompt for 2
 * seconds and closes. Other components write the expected words and read isCorrect, which falls
 * back to false when the prompt timer runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFlieldValidator : MonoBehaviour
{
    public bool Active;
    public Text TextComponent;
    public Text LabelTextComponent;
    public Text CorrectPrompt;
    public Text WrongPrompt;
    public float PromptTimer;
    public bool isCorrect;
    public string TextValue = string.Empty;
    public string ExpectedValue1 = string.Empty;
    public string ExpectedValue2 = string.Empty;
    public string ExpectedValue3 = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        Active = false;
        LabelTextComponent.enabled = Active;
        TextComponent.enabled = Active;
        CorrectPrompt.enabled = false;
        WrongPrompt.enabled = false;
        ExpectedValue1 = string.Empty;
        ExpectedValue2 = string.Empty;
        ExpectedValue3 = string.Empty;
    }

    // Test if the string equals expected string (aaaa in aaaaaaaaa is also valid)
    private bool _ValidateString()
    {
        // Each count is the length of the current run of that word's characters matched in order.
        int matching1 = 0;
        int matching2 = 0;
        int matching3 = 0;
        
        for (int i = 0; i < TextValue.Length; ++i)
        {
            if (ExpectedValue1 != null && ExpectedValue1.Length != 0)
            {
                // On a mismatch the count restarts at 1 when the current character starts a new
                // match, so partial overlaps like "HHUG" are found.
                if (ExpectedValue1[matching1] == TextValue[i])
                {
                    matching1 += 1;
                }
                else
                {
                    matching1 = ExpectedValue1[0] == TextValue[i] ? 1 : 0;
                }
            }
            if (ExpectedValue2 != null && ExpectedValue2.Length != 0)
            {
                if (ExpectedValue2[matching2] == TextValue[i])
                {
                    matching2 += 1;
                }
                else
                {
                    matching2 = ExpectedValue2[0] == TextValue[i] ? 1 : 0;
                }
            }
            if (ExpectedValue3 != null && ExpectedValue3.Length != 0)
            {
                if (ExpectedValue3[matching3] == TextValue[i])
                {
                    matching3 += 1;
                }
                else
                {
                    matching3 = ExpectedValue3[0] == TextValue[i] ? 1 : 0;
                }
            }
            // Checked after every character, so it returns as soon as any word completes; that
            // keeps each count below its word's length, so the indexing above stays in range. A
            // zero count never matches, so empty words are ignored.
            if ((matching1 != 0 && ExpectedValue1.Length == matching1) || 
                (matching2 != 0 && ExpectedValue2.Length == matching2) || 
                (matching3 != 0 && ExpectedValue3.Length == matching3))
            {
                return true;
            }
        }
        return false;
    }

    // Toggle menu while its for input
    private void _ToggleActive()
    {
        // Opening and closing both clear the text, so each prompt starts empty.
        if (Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.BackQuote) || Input.GetKeyDown(KeyCode.Alpha1))
        {
            Active = !Active;
            TextValue = string.Empty;
        }
        if (Active)
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                // Enter submits: the result is held for the 2-second prompt, and the input closes.
                isCorrect = _ValidateString();
                PromptTimer = 2.0f;
                Active = !Active;
                TextValue = string.Empty;
            }
        }
        // Refresh prompt timer
        PromptTimer = Mathf.Max(PromptTimer - Time.deltaTime, 0.0f);
        // isCorrect is true only while its prompt shows, so readers must see it within those 2
        // seconds.
        if (PromptTimer == 0.0f)
        {
            isCorrect = false;
        }

        // Rerender for next cycle
        LabelTextComponent.enabled = Active;
        TextComponent.enabled = Active;
        CorrectPrompt.enabled = PromptTimer > 0.0f && isCorrect;
        WrongPrompt.enabled = PromptTimer > 0.0f && !isCorrect;
    }
    // Read input for string
    private void _ProcessTextInput()
    {
        for (KeyCode c = KeyCode.A; c <= KeyCode.Z; c++)
        {
            if (Active && Input.GetKeyDown(c))
            {
                // KeyCode names A to Z give uppercase letters, matching the uppercase words set by
                // EventController.
                TextValue += c.ToString();
            }
        }
        // Unlike the letter loop, these checks don't test Active; Update calls this method only
        // when Active.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            TextValue += " ";
        }
        if (Input.GetKeyDown(KeyCode.Backspace) && TextValue.Length != 0)
        {
            TextValue = TextValue.Substring(0, TextValue.Length - 1);
        }

        // Render string on screen
        TextComponent.text = "> " + TextValue;
    }

    // Update is called once per frame
    void Update()
    {
        _ToggleActive();
        if (Active && TextComponent != null)
        {
            _ProcessTextInput();
        }  
    }
}
