/*
 * Runs the in-game pause menu and the list of selectable weapons. Start hides the menu, ties the
 * sensitivity slider to the character controller, and creates the entry list that InitializeIGAUI
 * fills and OnDestroy empties. Escape toggles the menu together with the game's in-game flag and
 * flow. InitializeIGAUI sorts each item into a subsection by its type id, loads its image and
 * wires its button to switch the active weapon.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LANMERIA.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    [Header("UI References")]
    public GameObject Root;
    public Slider Sensibility;
    public TextMeshProUGUI sensibilityValue;
    [Header("Sensibility")]
    [SerializeField] float maxSensibility = 1000;
    [SerializeField] float minSensibility;
    bool isMenuOpen;




    [Header("IGA")]
    [SerializeField] public IGAInformations igaInfo;
    [SerializeField] IGAEntry IGAEntryPrefab;

    List<IGAEntry> IGAentries;


    [Header("IGA´s Menu Roots")]
    public IGASubsection currentSection;

    [SerializeField] IGASubsection IGAUIRoot_Riffle;
    [SerializeField] IGASubsection IGAUIRoot_Shotgun;
    [SerializeField] IGASubsection IGAUIRoot_Sniper;
    [SerializeField] IGASubsection IGAUIRoot_SMG;
    [SerializeField] IGASubsection IGAUIRoot_ProjectileLauncher;
    [SerializeField] IGASubsection IGAUIRoot_Pistol;
    [SerializeField] IGASubsection IGAUIRoot_Melee;
    [SerializeField] IGASubsection IGAUIRoot_Grenade;
    [SerializeField] IGASubsection IGAUIRoot_Flamethrower;


    /// <summary>
    /// This list is created in Start, so InitializeIGAUI needs Start to have run before it adds
    /// entries.
    /// </summary>
    List<IGAEntry> ListOfEntry;

    // Start is called before the first frame update
    void Start()
    {
        Root.SetActive(false);
        SensiblityMethod();
        ListOfEntry = new List<IGAEntry>();
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {


            // Opening shows the menu and switches the flow to OnMenu; closing reverses both and
            // marks the game as in play again.
            if (!isMenuOpen)
            {
                Root.SetActive(true);
                GameManager.Instance.isInGame(false);
                isMenuOpen = true;
                GameManager.SwitchGameFlow(GameFlow.OnMenu);
            }
            else
            {
                Root.SetActive(false);
                GameManager.Instance.isInGame(true);
                isMenuOpen = false;
                GameManager.SwitchGameFlow(GameFlow.isPlaying);
            }
        }
    }

    void SensiblityMethod()
    {
        Sensibility.maxValue = maxSensibility;
        Sensibility.minValue = minSensibility;

        // The current sensitivity is written before the listener is added, so this first
        // assignment pushes nothing back to the controller.
        Sensibility.value = GameManager.Instance.characterController.MouseSensitivity;
        sensibilityValue.text = GameManager.Instance.characterController.MouseSensitivity.ToString();
        // After that, each slider move updates both the label and the controller's
        // MouseSensitivity.
        Sensibility.onValueChanged.AddListener((float value) =>
        {
            sensibilityValue.text = value.ToString();
            GameManager.Instance.characterController.MouseSensitivity = value;
        });
    }



    public async Task InitializeIGAUI(List<IGAData> IGAInformation)
    {
        foreach (var data in IGAInformation)
        {

            // Items that fail IsValid or have no Version key in CustomData get no entry.
            if (data.IsValid() && data.CustomData.ContainsKey("Version"))
            {
                // The checks below are separate ifs, not else-ifs, so when several ids match, the
                // last match decides the subsection. When none match, entry stays null and the
                // item is skipped.
                IGAEntry entry = null;

                if (data.Type == igaInfo.GetDataID("Rifle"))
                {
                    entry = IGAUIRoot_Riffle.AddEntry(IGAEntryPrefab);
                }
                if (data.Type == igaInfo.GetDataID("Shotgun"))
                {
                    entry = IGAUIRoot_Shotgun.AddEntry(IGAEntryPrefab);
                }
                if (data.Type == igaInfo.GetDataID("Sniper"))
                {
                    entry = IGAUIRoot_Sniper.AddEntry(IGAEntryPrefab);
                }
                if (data.Type == igaInfo.GetDataID("SMG"))
                {
                    entry = IGAUIRoot_SMG.AddEntry(IGAEntryPrefab);
                }
                if (data.Type == igaInfo.GetDataID("Projectile Launcher"))
                {
                    entry = IGAUIRoot_ProjectileLauncher.AddEntry(IGAEntryPrefab);
                }
                if (data.Type == igaInfo.GetDataID("Pistol"))
                {
                    entry = IGAUIRoot_Pistol.AddEntry(IGAEntryPrefab);
                }

                if (data.Type == igaInfo.GetDataID("Melee"))
                {
                    entry = IGAUIRoot_Melee.AddEntry(IGAEntryPrefab);
                }

                if (data.Type == igaInfo.GetDataID("Flametrower"))
                {
                    entry = IGAUIRoot_Flamethrower.AddEntry(IGAEntryPrefab);
                }

                if (data.Type == igaInfo.GetDataID("Throwable"))
                {
                    entry = IGAUIRoot_Grenade.AddEntry(IGAEntryPrefab);
                }

                if (entry == null)
                {
                    continue;
                }

                // Each image is awaited before the next item is handled, so items load one after
                // another; the entry already sits in its subsection while its image loads.
                var image = await GameManager.Instance.igaFactory.GetIGAImageAsync(data);
                entry.InitializeUI(image, data.Name);
                // The listener captures this iteration's data. The manager type is checked at
                // click time, so a click does nothing unless the current manager is a
                // WeaponManager.
                entry.IGAButton.onClick.AddListener(() =>
                {
                    if (GameManager.Instance.manager is WeaponManager manager)
                    {
                        manager.SwitchWeapon(data);
                    }
                });          
                // Only entries that got this far are kept for OnDestroy.
                ListOfEntry.Add(entry);
                entry = null;
            }
        }
    }


    void OnDestroy()
    {
        foreach (var item in ListOfEntry)
        {
            Destroy(item.gameObject);
        }
    }
}
