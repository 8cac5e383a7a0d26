/*
 * Builds a payment review screen that prices a number of asset copies from a residual amount and
 * checks the total against the user's available balance. Start reads the current user from
 * LoginController and wires the residual slider, both input fields and the copy buttons. Each of
 * these controls updates its saved value and then raises UpdatePrice, whose only listener is
 * UpdateValue. UpdateValue computes the total through GetPricePerIGA, which also rewrites the fee
 * label. It then stores the shown total in IGAPrice, which VerifyIfUserCanBuy compares with the
 * balance.
 */
using System;
using System.Globalization;
using System.Linq;
using LANMERIA;
using LANMERIA.Users;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Payment_Review  : MonoBehaviour
{
    private TALDERENUser user;

    [Header("Payment Values")]
    [SerializeField] private double FeeValue = 100;
    [SerializeField] private double ResidualDefaultValue = 1;
    [SerializeField] private double AssetCopiesDefaultValue = 1;

    /// <summary>
    /// Residuals at or above this threshold pay a percentage fee, and residuals below it pay a flat
    /// fee of 1.
    /// </summary>
    private float MaxFeeeResidual = 100;
    private float FeePercentage = 0.01f;
    private float Scalor = 10000;
    /// <summary>
    /// Every control change goes through this event so the total and fee labels are recomputed in
    /// one place.
    /// </summary>
    private UnityEvent<double, double> UpdatePrice = new UnityEvent<double, double>();
    [HideInInspector]
    public double IGAPrice;
    [HideInInspector]
    public int IGASupply;
    public double AccountBalance;
    [Header("UI")]
    [SerializeField] private TMP_InputField ResidualValueInputField;
    [SerializeField] private TMP_InputField AssetCopiesValueInputField;
    [SerializeField] private TextMeshProUGUI FeeValueField;
    [SerializeField] private TextMeshProUGUI TotalValueField;
    [SerializeField] private TextMeshProUGUI TotalBalanceField;

    [SerializeField] private Button IncreaseAssetCopiesValue;
    [SerializeField] private Button DecreaseAssetCopiesValue;
    [SerializeField] private Slider ResidualValueSlider;

    [Header("Color")]
    [SerializeField] private Color DefaultColor;
    [SerializeField] private Color DangerColor;

    private double ResidualValueSave;
    [HideInInspector]
    public double AssetCopiesValueSave;


    private void Start()
    {
        user = LoginController.instance.getCurrentTalderenUser();
        AccountBalance = user.AvailableBalance;
        TotalBalanceField.text = ConvertValueToStringWithDots(AccountBalance);
        FeeValueField.text = ConvertValueToStringWithDots(FeeValue);

        FeeValueField.color = DefaultColor;

        ResidualValueSave = ResidualDefaultValue;
        AssetCopiesValueSave = AssetCopiesDefaultValue;
        AssetCopiesValueInputField.text = AssetCopiesDefaultValue.ToString();

        ResidualValueSlider.minValue = 0;
        ResidualValueSlider.value = (float)ResidualValueSave;
        // The slider's range runs from zero to the balance that was cached here when the screen
        // started.
        ResidualValueSlider.maxValue = (float)AccountBalance;

        ResidualValueInputField.onEndEdit.AddListener(value =>
        {
            ResidualValueSave = ConvertStringWithDotsToValue(value);
            ResidualValueSlider.value = (float)ResidualValueSave;
            UpdatePrice.Invoke(ResidualValueSave, GetAssetCopiesValue());
        });

        AssetCopiesValueInputField.onEndEdit.AddListener(value =>
        {
            AssetCopiesValueSave = ConvertStringWithDotsToValue(value);
            UpdatePrice.Invoke(GetResidualValue(), AssetCopiesValueSave);
        });

        IncreaseAssetCopiesValue.onClick.AddListener(() =>
        {
            AssetCopiesValueSave++;
            AssetCopiesValueInputField.text = ConvertValueToStringWithDots(AssetCopiesValueSave);
            UpdatePrice.Invoke(GetResidualValue(), AssetCopiesValueSave);
        });

        // Copies are clamped at zero on decrement, but incrementing has no upper bound.
        DecreaseAssetCopiesValue.onClick.AddListener(() =>
        {
            AssetCopiesValueSave--;
            if (AssetCopiesValueSave < 0) AssetCopiesValueSave = 0;
            AssetCopiesValueInputField.text = ConvertValueToStringWithDots(AssetCopiesValueSave);
            UpdatePrice.Invoke(GetResidualValue(), AssetCopiesValueSave);
        });
        
        // Setting the slider from the residual field's onEndEdit also fires this listener, so one
        // edit can raise UpdatePrice twice.
        ResidualValueSlider.onValueChanged.AddListener(value =>
        {
            ResidualValueSave = value;
            ResidualValueInputField.text = ConvertValueToStringWithDots(value);
            UpdatePrice.Invoke(value, GetAssetCopiesValue());
        });

        // The listener is attached only after the controls are wired, and the immediate Invoke
        // fills the total from the fields' current text.
        UpdatePrice.AddListener(UpdateValue);
        UpdatePrice.Invoke(GetResidualValue(), GetAssetCopiesValue());
    }

    /// <summary>
    /// The check uses the live user balance rather than the cached AccountBalance and is strict, so
    /// a balance equal to the price returns false.
    /// </summary>
    public bool VerifyIfUserCanBuy()
    {
        if (user.AvailableBalance > IGAPrice)
            return true;

        return false;

    }

    private void UpdateValue(double ResidualValue, double AssetCopiesValue)
    {
        // The calculation runs in float, so large totals lose precision before formatting.
        var a = GetPricePerIGA((float)ResidualValue) * (float)AssetCopiesValue;

        if (a > AccountBalance)
        {
            TotalValueField.color = DangerColor;
        }
        else
        {
            TotalValueField.color = DefaultColor;
        }
        
        
        TotalValueField.text = ConvertValueToStringWithDots(a);
        IGAPrice = ConvertStringWithDotsToValue(TotalValueField.text);
    }

    /// <summary>
    /// For example, a residual of 200 gives a fee of 2 and a price of 202, so 3 copies total 606. A
    /// residual of 50 gives a fee of 1 and a price of 51.
    /// </summary>
    private float GetPricePerIGA(float Residual)
    {
        if (Residual >= MaxFeeeResidual)
        {
            Debug.Log(Residual * FeePercentage);
            FeeValueField.text = ConvertValueToStringWithDots(Residual * (FeePercentage));
            return Residual + (Residual * FeePercentage);
        }
        else
        {
            FeeValueField.text = ConvertValueToStringWithDots(1);
            return Residual + 1;
        }
    }

    private double GetAssetCopiesValue()
    {
        return ConvertStringWithDotsToValue(AssetCopiesValueInputField.text);
    }

    private double GetResidualValue()
    {
        return ConvertStringWithDotsToValue(ResidualValueInputField.text);
    }

    /// <summary>
    /// Thousands commas are stripped before the value is parsed with invariant culture, and empty
    /// or non-numeric text makes double.Parse throw.
    /// </summary>
    private double ConvertStringWithDotsToValue(string text)
    {
        if (text.Contains(","))
        {
            text = text.Replace(",", "");
        }

        var a = double.Parse(text, NumberFormatInfo.InvariantInfo);
        return a;
    }

    private string ConvertValueToStringWithDots(double value)
    {
        // Uses comma grouping and up to three decimals, so 1234.5678 becomes "1,234.568".
        var a = value.ToString("#,0.###", NumberFormatInfo.InvariantInfo);
        return a;
    }
}
