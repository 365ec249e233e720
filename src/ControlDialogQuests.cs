/*
 * Defines the response shapes for the quest endpoints, plus a modal that shows up to two quest
 * entries and an overall progress bar. Awake creates the entry objects once. UpdateQuests then
 * fetches quests from the server and fills those fixed entries, keeping each quest in the entry
 * that already held it. Abandoning a quest asks the server for a replacement. After either change,
 * ArrangeEntries lays out the entries that still hold live quests and reports their count to
 * CD.questsHelper.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static ServerQuery;

public class QuestPrize
{
    public class Money
    {
        public int gold;
        public int crystals;
    }

    public class Buff
    {
        public string productId;
        public int amount;
        public int priceGold;
        public int priceCrystals;
        public string priceReal;
        public string imageUrl;
        public string description;
        public long availableInSec;
    }

    public class Item
    {
        public int armorType;
        public string career;
        public int level;
        public int block;
        public int durability;
        public int hpBonus;
        public int attackMin;
        public int attackMax;
        public int endurance;
        public int crit;
        public int armorSet;

        public string materialName;
    }

    public Money money;
    public Buff buff;
    public Item item;
}

public class QuestsResponse
{
    public List<QuestData> quests;
    public QuestData mainQuest;
}

public class AbandonResponse
{
    public bool ok;
    public QuestData newQuest;
}

public class MarkSeenResponse
{
    public bool ok;
}

/// <summary>
/// Контрол диалога квестов
/// </summary>
public class ControlDialogQuests : ControlDialogModal
{
    public GameObject blocker;
    public GameObject entryPrefab;
    public GameObject noQuestsText;
    public GameObject progress;
    public SpriteLabel progressLabel;
    public SpriteLabel progressDescriptionLabel;
    public SpriteLabel progressPrizeLabel;

    /// <summary>
    /// The position Show returns to; Hide saves the current position here before moving the dialog
    /// away.
    /// </summary>
    private Vector3 initialPos = Vector3.zero;

    private List<QuestEntry> entries = new List<QuestEntry>();

    void Awake()
    {
        // Creates preloadCount entries once, and later updates reuse them. Each entry is raised 12
        // units on local y and set to local z -1.
        for (int i=1; i <= preloadCount; i++)
        {
            GameObject entryObject = (GameObject)Instantiate(entryPrefab, Vector3.zero, Quaternion.identity);
            entryObject.transform.parent = this.transform;
            entryObject.transform.localPosition = new Vector3(entryObject.transform.localPosition.x, entryObject.transform.localPosition.y + 12, -1);
            QuestEntry entry = entryObject.GetComponent<QuestEntry>();
            entry.abandonAction = AdandonQuest;
            entries.Add(entry);
        }

        initialPos = this.transform.position;
    }
    
    static readonly int visibleCount = 2;
    /// <summary>
    /// One entry per visible slot: with two entries and at most two quests taken,
    /// workingEntries.First() always has an entry left to return.
    /// </summary>
    static readonly int preloadCount = visibleCount;

    public void Show()
    {
        this.transform.position = new Vector3(initialPos.x, initialPos.y, initialPos.z);
        UpdateQuests();
    }

    protected void Hide()
    {
        initialPos = this.transform.position;
        // The dialog is moved to z -10000 instead of being deactivated; Show moves it back to the
        // stored position.
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -10000);
    }

    protected override void OnDialogCancel()
    {
        MarkQuestsSeen();
        Hide();
    }

    protected void UpdateQuests()
    {
        SuccessAction<QuestsResponse> onLoadComplete = (response, async) =>
        {
            bool noQuestsActive = true;
            if (response != null)
            {
                Debug.Log(response.quests.Count + " quest entries found");

                // A copy, so entries can be removed as they are filled; any entries left
                // afterwards are disabled.
                List<QuestEntry> workingEntries = new List<QuestEntry>(entries);

                response.quests.Take(visibleCount).ToList().ForEach(q =>
                                                                    {
                                                                        // Prefers the entry that already shows this quest
                                                                        // id. For example, if the entries hold ids 5 and 7
                                                                        // and the server returns 7 then 9, quest 7 stays in
                                                                        // its entry and quest 9 goes into the leftover entry
                                                                        // that held 5.
                                                                        QuestEntry oldEntry =  workingEntries.Find(e => e.data != null && e.data.id == q.id);
                                                                        QuestEntry entryToInit = oldEntry != null ? oldEntry : workingEntries.First();
                                                                        entryToInit.InitWithData(q);
                                                                        workingEntries.Remove(entryToInit);

                                                                        // Only the first two quests are checked, so an
                                                                        // active quest further down the list leaves the
                                                                        // no-quests text shown.
                                                                        if (noQuestsActive && q.active)
                                                                        {
                                                                            noQuestsActive = false;
                                                                        }
                                                                    });
                
                workingEntries.ForEach(e =>
                                       {
                                           e.SetEnabled(false);
                                           if (e.data != null)
                                           {
                                               // Marking leftovers as abandoned keeps
                                               // ArrangeEntries from laying them out.
                                               e.data.abandoned = true;
                                           }
                                       });

                InitProgress(response.mainQuest);

                // If no entry is live, ArrangeEntries hides the progress bar that InitProgress may
                // have just shown.
                ArrangeEntries(false);
            }
            
            // This runs after ArrangeEntries, so it sets the text's final state; a null response
            // leaves the text shown.
            noQuestsText.SetActive(noQuestsActive);
        };

        StartCoroutine(CD.serverQuery.GetResponse<QuestsResponse>(ServerGameSettings.getQuestsUrl(), onLoadComplete));
    }

    
    protected void MarkQuestsSeen()
    {
        // The local quest state is updated at once, without waiting for the server's reply.
        CD.questsHelper.questsAnimation = false;
        CD.questsHelper.UpdateQuestsState();
        
        SuccessAction<MarkSeenResponse> handleResponse = (r, a) =>
        {
            // Just ignore it for now
        };
        
        // The coroutine runs on the handler's MonoBehaviour, so the request is tied to the
        // handler's coroutines rather than to this dialog's.
        handler.GetComponent<MonoBehaviour>().StartCoroutine(CD.serverQuery.GetResponse<MarkSeenResponse>(ServerGameSettings.getQuestsMarkSeenUrl(), handleResponse));
    }
    
    protected void InitProgress(QuestData progressData)
    {
        bool show = progressData != null;
        progress.SetActive(show);
        
        if (show)
        {
            progress.SetActive(true);
            progressLabel.Text = string.Format(Locale.T("total_quests_progress"), progressData.progressVal, progressData.progressMax);
            progressDescriptionLabel.Text = string.Format(Locale.T("total_quests_reward"), progressData.progressMax);
            
            // The prize group is placed 14 units to the right of where the description text ends,
            // keeping its y and z.
            float offset = 14f;
            Vector3 bottomRight = progressDescriptionLabel.spriteText.BottomRight;
            Transform prizeGroupTransform = progressPrizeLabel.transform.parent;
            Vector3 prizeGroupPos = prizeGroupTransform.transform.position;
            prizeGroupTransform.transform.position = new Vector3(bottomRight.x + offset, prizeGroupPos.y, prizeGroupPos.z);
            
            // If the prize has no money, the label keeps the text it already had.
            if (progressData.prize.money != null)
            {
                progressPrizeLabel.Text = progressData.prize.money.crystals.ToString();
            }
        }
    }
    
    private void AdandonQuest(QuestEntry entry)
    {
        SuccessAction<AbandonResponse> onSuccess = (response, async)=>
        {
            // A null or not-ok response leaves the entry unchanged.
            if (response != null && response.ok)
            {
                if(response.newQuest != null)
                {
                    entry.InitWithData(response.newQuest);
                }
                else
                {
                    entry.SetEnabled(false);
                    entry.data.abandoned = true;
                }               
                
                ArrangeEntries(false);
            }
        };
        
        StartCoroutine(CD.serverQuery.GetResponse<AbandonResponse>(ServerGameSettings.getQuestAbandonUrl(entry.data.id), onSuccess));
    }

    protected void ShowNoQuestLabel(bool show)
    {
        noQuestsText.SetActive(show);
        progress.SetActive(!show);
    }

    protected void ArrangeEntries(bool animated = false)
    {
        // Counts only entries that hold a quest which is not abandoned, up to visibleCount.
        List<QuestEntry> activeEntries = entries.Where(e=>e.data != null && !e.data.abandoned).Take(visibleCount).ToList();

        if (activeEntries == null)
        {
            return;
        }

        int count = activeEntries.Count();

        switch (count)
        {
            case 0: ShowNoQuestLabel(true); break;
            case 1: activeEntries.First().MoveToCenter(); break;
            default:

                // Two entries are placed 220 apart around zero: the first at x -110 and the second
                // at x 110, each keeping its current world y and z. The animated flag only takes
                // effect in this case.
                float dx = 220;
                float x = -dx/2;

                activeEntries.ForEach(e =>
                                      {
                                          e.MoveTo(new Vector3(x, e.transform.position.y, e.transform.position.z), animated); 
                                          x += dx;
                                      }
                );

                break;
        }

        CD.questsHelper.questsCount = count;
    }
}
