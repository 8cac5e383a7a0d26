/*
 * Shows the fee text and the user's balance, stores the residual value and copy price typed into
 * two input fields, and checks whether the balance covers a purchase. paymentData is created in
 * Start, so GetPaymentValues returns null until Start has run.
 */
using UnityEngine;
using LANMERIA;
using System;
using LANMERIA.Users;
using TMPro;
using UnityEngine.UI;

public class PaymentController : MonoBehaviour
{
    private TALDERENUser user;

  [SerializeField] private TMP_InputField ResidualValue;
  [SerializeField] private TextMeshProUGUI FeeValue;
  [SerializeField] private TextMeshProUGUI AccountBalance;
  [SerializeField] private TMP_InputField IGACopies;
  [SerializeField] private float IGAPrice = 1;
 [SerializeField] private string MintValue;

    PaymentInformationValues paymentData;
    void Start()
    {
        user = LoginController.instance.getCurrentTalderenUser();

        FeeValue.text = MintValue;

        paymentData = new PaymentInformationValues();


        InputFieldsContent();
    }

    private void InputFieldsContent()
    {
        ResidualValue.onEndEdit.AddListener((value)=>{paymentData.Residualvalue = (float)Convert.ToDouble(value);});
        IGACopies.onEndEdit.AddListener((value)=>{paymentData.PricePVP = (float)Convert.ToDouble(value);});

        AccountBalance.text = user.Balance.ToString();
    }


    public bool VerifyIfUserCanBuy()
    {

        // The check is strictly greater than, so a balance equal to IGAPrice is refused; on
        // success the transfer is sent and true is returned without waiting for its callback.
        if (user.Balance > IGAPrice)
        {
            user.SendTALDEREN("fenvenix", 1, user.Username + " buying new IGA", (status) => { });
            return true;
        }
        else return false;


    }


    public PaymentInformationValues GetPaymentValues()
    {
        return paymentData;
    }


    public class PaymentInformationValues
    {

        public float Residualvalue;
        public float PricePVP;

    }


}
