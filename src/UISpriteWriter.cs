/*
 * Places emoticon sprites over a localized NGUI label. After setting the text, it finds each
 * occurrence of every configured token in the wrapped text, moves one pooled sprite onto it, and
 * tints the token transparent so only the sprite shows. Layout comes from NGUIText wrapping and
 * printed-size measurement, with rows assumed to be fontSize apart. Setup can run after a delay on
 * enable, and OnDisable cancels any run still pending.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UISpriteWriter : MonoBehaviour {
    /// <summary>
    /// Each entry supplies a token string, a fixed pool of sprites, and optional sprite names to
    /// pick from at random.
    /// </summary>
    [SerializeField] private List<EmoticonConfigs> emoticons;
    [SerializeField] private string localization;
    [SerializeField] private float delay;
    [SerializeField] private bool playOnEnable;

    public UILabel Label {
        get { return GetComponent<UILabel>(); }
    }

    public string Localization {
        get { return localization; }
        set { localization = value; }
    }

    public void OnEnable() {
        if (playOnEnable) {
            // Cancelling first means repeated enables leave only one SetupLabel call pending.
            CancelInvoke("SetupLabel");
            Invoke("SetupLabel", delay);
        }
    }

    public void OnDisable() {
        CancelInvoke("SetupLabel");
    }

    public void SetupLabel() {
        // With an empty key, the label text and the sprites are left as they were.
        if (string.IsNullOrEmpty(localization)) return;

        Label.text = LocalizationUtilities.GetLocalizedString(localization);
        foreach (EmoticonConfigs emoticon in emoticons) {
            DrawEmoticonType(emoticon);
        }
    }

    private void DrawEmoticonType(EmoticonConfigs emoticon) {
        // Moves every sprite of this type to y 100000 first, so that sprites left over from an
        // earlier text drop out of view.
        ResetEmoticonSprites(emoticon);

        int rowQuantity;
        List<Vector3> stringPositions = GetStringPositionFromLabel(emoticon.text, out rowQuantity);

        // If there are more occurrences than pooled sprites, this type is skipped: its sprites
        // stay parked and its token stays visible, while types already drawn are kept.
        if (stringPositions.Count > emoticon.sprites.Count)  return;

        // The label height is sized to the wrapped rows, so 3 rows at fontSize 20 give a height of
        // 60.
        Label.height = rowQuantity * Label.fontSize;

        for (int i = 0; i < stringPositions.Count; i++) {
            UISprite sprite = emoticon.sprites[i];

            // With no names listed, a sprite keeps its current sprite name.
            if (emoticon.spriteNames.Count > 0) {
                int randomSpriteNameIndex = Random.Range(0, emoticon.spriteNames.Count);
                string spriteName = emoticon.spriteNames[randomSpriteNameIndex];

                sprite.spriteName = spriteName;
            }

            sprite.transform.position = stringPositions[i];
        }

        string uiLabelWithColorTint = Label.text;

        // The NGUI color tag [000000] makes the text black, and it is prepended once on each
        // type's pass.
        uiLabelWithColorTint = uiLabelWithColorTint.Insert(0, "[000000]");
        // The alpha 00 in [FFFFFF00] hides the token, and [-] restores the previous color after
        // it.
        string transparentEmoticon = string.Format("[FFFFFF00]{0}[-]", emoticon.text);

        // Each type's pass works on the text the earlier passes marked up, so every type's markers
        // stay hidden.
        Label.text = uiLabelWithColorTint.Replace(emoticon.text, transparentEmoticon);
    }

    /// <summary>
    /// Gives the same depth to every sprite of every emoticon type.
    /// </summary>
    public void SetupEmoticonSpritesDepth(int depth) {
        foreach (EmoticonConfigs emoticon in emoticons) {
            foreach (UISprite sprite in emoticon.sprites) {
                sprite.depth = depth;
            }
        }
    }

    private void ResetEmoticonSprites(EmoticonConfigs emoticon) {
        foreach (UISprite sprite in emoticon.sprites) {
            sprite.gameObject.transform.position = new Vector3(0.0f, 100000.0f, 0.0f);
        }
    }

    /// <summary>
    /// rowNumber is the number of newlines plus one. An empty target returns an empty list with
    /// rowNumber left at 0.
    /// </summary>
    private List<Vector3> GetStringPositionFromLabel(string target, out int rowNumber) {
        List<Vector3> stringPositions = new List<Vector3>();

        rowNumber = 0;
        if (string.IsNullOrEmpty(target)) return stringPositions;

        // Loads this label's settings into NGUIText's shared state, so the wrap matches how the
        // label lays out its text.
        Label.UpdateNGUIText();

        string wrappedText;
        NGUIText.WrapText(Label.text, out wrappedText, false);
        int start = 0, end = 0, row = 0;

        // For "ab\ncd", the loop handles "ab" as row 0, and the code after the loop handles "cd"
        // as row 1, which gives rowNumber 2.
        while ((end = wrappedText.IndexOf("\n", start)) != -1) {
            string rowSubstring = wrappedText.Substring(start, end - start);

            stringPositions.AddRange(GetStringPosition(target, rowSubstring, row));
            start = end + 1;
            row++;
         }

        string finalRowSubstring = wrappedText.Substring(start);
        stringPositions.AddRange(GetStringPosition(target, finalRowSubstring, row));
        rowNumber = row + 1;
        return stringPositions;
    }

    /// <summary>
    /// Returns the world position at the left edge of each occurrence of target in one row. x is
    /// the printed width of all the text before it, and y is -fontSize × rowIndex in label space.
    /// </summary>
    private List<Vector3> GetStringPosition(string target, string row, int rowIndex) {
        List<Vector3> stringPositions = new List<Vector3>();
        int start = 0;
        int end = 0;
        string stringBuilt = string.Empty;

        Label.UpdateNGUIText();
        while ((end = row.IndexOf(target, start)) != -1) {
            string subString = row.Substring(start, end - start);

            // For row "a:) b:)" with target ":)", the first match measures "a", and the second
            // measures "a:) b".
            stringBuilt += subString;

            Vector2 size = NGUIText.CalculatePrintedSize(stringBuilt);
            Vector3 stringPosition = new Vector3(size.x, -Label.fontSize * rowIndex, 0.0f);
            // Converted to world space, because callers assign these positions to the sprites'
            // transform.position.
            Vector3 stringPositionTransposed = Label.transform.TransformPoint(stringPosition);

            stringPositions.Add(stringPositionTransposed);

            start = end + target.Length;
            // Appending the token keeps later measurements counting the width of the earlier
            // tokens.
            stringBuilt += target;
        }

        return stringPositions;
    }
}
