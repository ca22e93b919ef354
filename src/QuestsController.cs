/*
 * Defines a fixed chain of fourteen quests, restores their completion from PersistentStorage, ties
 * each quest's availability to its prerequisites and answers global requests about them. The
 * constructor registers request handlers and then runs InitQuests. InitQuests builds the QuestData
 * list, binds saving and analytics to each completed flag and replays saved completions without
 * cutscenes. Only then does it link prerequisites, so availability is computed from the restored
 * state. Completing a quest runs its QuestBehaviour: a RepairMapObjectEvent for a map object, then
 * any cutscene attached with AfterComplete. Availability changes flow through BindingProperty
 * bindings, so one completion can unlock later quests and raise NewQuestAvaliableEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.NewSystem.Base.UI;
using RaceForNuts;
using CutSceneUtils;
using DevToDev;
using UnityEngine;
using UnityEngine.Events;

public partial class QuestsController
{
    /// <summary>
    /// Assigned at the very end of InitQuests; every request handler below reads it when invoked.
    /// </summary>
    private DataSource<QuestData> questDataSource;

    public QuestsController()
    {
        // Handlers are registered before InitQuests runs; each one reads questDataSource only at
        // the time it is called.
        GlobalRequest.SetHandler<QuestsRequest>(GetQuests);
        GlobalRequest.SetHandler<CanRemoveGarbageRequest>(CanRemoveGarbage);
        GlobalRequest.SetHandler<HasCanCompleteTaskRequest>(HasCanCompleteTask);
        GlobalRequest.SetHandler<HasActiveQuests>(HasActiveQuestsHandle);
        InitQuests();
    }

    /// <summary>
    /// Reports whether any quest is still uncompleted, regardless of availability or price; once
    /// all fourteen are done the result is false.
    /// </summary>
    private HasActiveQuests HasActiveQuestsHandle()
    {
        var task = questDataSource.FirstOrDefault(q => q.completed.Value == false);
        return new HasActiveQuests() {result = task != null};
    }

    private HasCanCompleteTaskRequest HasCanCompleteTask()
    {
        // True when at least one quest is unlocked, not yet done and affordable. Example: quest 1
        // costs 2, so with Nuts at 1 it does not count even after quest 0 unlocks it.
        var task = questDataSource.FirstOrDefault(q => 
            q.available.Value == true &&
            q.completed.Value == false && DataBase.instance.ResourcesData.Nuts >= q.price);
        return new HasCanCompleteTaskRequest() {result = task != null};
    }

    private CanRemoveGarbageRequest CanRemoveGarbage()
    {
        // Garbage removal depends only on quest 7, whose closing cutscene asks to start by
        // throwing the garbage away.
        return new CanRemoveGarbageRequest() { result = IsQuestsCompleted(7) };
    }

    /// <summary>
    /// Returns false as soon as any quest with a listed id is uncompleted. An id with no matching
    /// quest never fails the check, and an empty argument list yields true; e.g.
    /// IsQuestsCompleted(7, 99) depends on quest 7 alone.
    /// </summary>
    private bool IsQuestsCompleted(params int[] questsId)
    {
        foreach (var id in questsId)
        {
            for (int i = 0; i < questDataSource.Count; i++)
            {
                if (questDataSource[i].id != id) continue;
                if (questDataSource[i].completed.Value == false) return false;
            }

        }

        return true;
    }

    private void InitQuests()
    {
        // Ids run from 0 to 13 and must be unique, since persistence, analytics and OpenAfter all
        // refer to quests by id. Quest 0 has no OpenAfter, so it falls back to depending on every
        // lower id, of which there are none, and starts out available. Several quests repair the
        // same map object type, so each of their completions sends another RepairMapObjectEvent
        // for that type.
        var questList = new List<QuestData>
        {
            new QuestData
            {
                id = 0,
                price = 1,
                text = "Rebuild the house inside Old Oak",
                behaviour = RepairMapObject(MapObjectEnum.House).AfterComplete((i) => ShowCutScene(i, "Nice! But Old Oak has lost all of its leaves during this incident. Let’s make him green again!".WithImage("3")))
            },
            new QuestData
            {
                id = 1,
                price = 2,
                text = "Make Old Oak green again",
                behaviour = RepairMapObject(MapObjectEnum.House).AfterComplete((i) => ShowCutScene(i,
                    "Look, the spirit of the leaves has come back.".WithImage("3"),
                    "What do you want to say, kid?",
                    "Look, it's a map!".ShowMap("1"),
                    "The spirit says, the map will lead us to the troublemaker.",
                    "But I can't understand what place is pictured in it.".WithImage("13"),
                    "The other spirits also know something. Let's ask them!".HideMap(),
                    "First, we are going to restore the fountain, so that the water spirit could have a place to get back."))
            }.OpenAfter(0),
            new QuestData
            {
                id = 2,
                price = 3,
                text = "Gather the nuts",
                behaviour = RepairMapObject(MapObjectEnum.Storage).AfterComplete((i) => ShowCutScene(i,
                    "Well done, that you are collected these nuts, my friend.".WithImage("5"),
                    "But look! The water spirit is running panicking in the sky.".WithImage("6"),
                    "It causes rain, I'm worried about the nuts. They can be damaged.",
                    "We may build a roof to cover them.".WithImage("5")))
            }.OpenAfter(1),
            new QuestData
            {
                id = 3,
                price = 3,
                text = "Rebuild the fountain",
                behaviour = RepairMapObject(MapObjectEnum.Fontain).AfterComplete((i) => ShowCutScene(i,
                    "The magic fountain was home for the water spirit.".WithImage("12"),
                    "The water spirit is anxious because his house is destroyed.",
                    "Let's restore the fountain so that he has place to come back!".WithImage("8")))
            }.OpenAfter(1),
            new QuestData
            {
                id = 4,
                price = 3,
                text = "Clean up the totem",
                behaviour = RepairMapObject(MapObjectEnum.Totem).AfterComplete((i) => ShowCutScene(i,
                    "Thank you for tidying up the totem!".WithImage("10"),
                    "Totems are our link with the forest spirits.",
                    "The forest has a lot of spirits. It's alive, and every event there is controlled by spirits.".WithImage("3"),
                    "So the terrible hurricane, which destroyed your house, is not exception.".WithImage("4")))
            }.OpenAfter(2, 3),
            new QuestData
            {
                id = 5,
                price = 3,
                text = "Build a roof over the nuts",
                behaviour = RepairMapObject(MapObjectEnum.Storage).AfterComplete((i) => ShowCutScene(i,
                    "Okay, the nuts are safe.".WithImage("16"),
                    "But you can build a better tent.",
                    "Well, my friend, let's upgrade the tent."))
            }.OpenAfter(2, 3),
            new QuestData
            {
                id = 6,
                price = 3,
                text = "Return the figure to the fountain",
                behaviour = RepairMapObject(MapObjectEnum.Fontain).AfterComplete((i) => ShowCutScene(i,
                    "The fountain is finished!".WithImage("9"),
                    "We just need to catch the spirit again."))
            }.OpenAfter(2, 3),
            new QuestData
            {
                id = 7,
                price = 3,
                text = "Return spirit of the water to the fountain",
                behaviour = RepairMapObject(MapObjectEnum.Fontain).AfterComplete((i) => ShowCutScene(i,
                    "Wow, the water spirit is awake!".WithImage("9"),
                    "Wise spirit, please, tell us what you know about the reasons of the disaster.",
                    "It's not much, but we are now closer to the clue.".ShowMap("2"),
                    "Well, my friend, do you want to go and search for the other spirits?".HideMap(),
                    "Oh no, the gate is covered by the lianas!",
                    "Seems, it's because of one of our spirits.",
                    "I see! The gate is locked by the cosiness spirit. What should you do to lure a cosiness spirit? That's right! Create some cosiness!",
                    "Let's start with throwing the garbage away."))
            }.OpenAfter(6),
            new QuestData
            {
                id = 8,
                price = 4,
                text = "Build the storage for nuts",
                behaviour = RepairMapObject(MapObjectEnum.Storage).AfterComplete((i) => ShowCutScene(i,
                    "Wow! What a storehouse! So reliable and beautiful.".WithImage("9"),
                    "Good job, my friend!"))
            }.OpenAfter(5, 7),
            new QuestData
            {
                id = 9,
                price = 4,
                text = "Clean out the park",
                behaviour = RepairMapObject(MapObjectEnum.Besedka).AfterComplete((i) => ShowCutScene(i,
                    "Oh no, the bird-houses!".WithImage("16"),
                    "They fell off during the hurricane, so the birds flew away.",
                    "It won't be easy to get them back even after you'll fix the houses.",
                    "Can you get them a few delicious nuts?".WithImage("10")))
            }.OpenAfter(8),
            new QuestData
            {
                id = 10,
                price = 4,
                text = "Hang the birdhouse",
                behaviour = RepairMapObject(MapObjectEnum.Besedka).AfterComplete((i) => ShowCutScene(i,
                    "I remember this place.".WithImage("12"),
                    "A cosy garden house used to be here, there we drank tea in the evenings.",
                    "It was cosy, yeah! That's what we need! Let's have a tea-drinking party, and the cosiness spirit will",
                    "If only we are restore the garden house at first.".WithImage("13")))
            }.OpenAfter(9),
            new QuestData
            {
                id = 11,
                price = 4,
                text = "Set up a table",
                behaviour = RepairMapObject(MapObjectEnum.Besedka).AfterComplete((i) => ShowCutScene(i,
                    "And our favorite table has returned to the garden house.".WithImage("12"),
                    "We were sitting at this table in the snow and in the rain – at any weather.",
                    "Now you can't use it when it's raining because it has no roof, let's put on a roof , shall we?"))
            }.OpenAfter(10),
            new QuestData
            {
                id = 12,
                price = 4,
                text = "Build an alcove in the park",
                behaviour = RepairMapObject(MapObjectEnum.Besedka).AfterComplete((i) => ShowCutScene(i,
                    "We are so close.".WithImage("12"),
                    "Remember that swing we used to sway on in our childhood.",
                    "I don't mind swaying now. Let's hang them up again!"))
            }.OpenAfter(11),
            new QuestData
            {
                id = 13,
                price = 4,
                text = "Plant the grass and fix the swing",
                behaviour = RepairMapObject(MapObjectEnum.Besedka).AfterComplete((i) => ShowCutScene(i, 
                    Resources.Load<CutSceneActorScript>("CutScenes/Stage8"),
                    OpenDoor,
                    "Pass me candy, my friend.",
                    "It doesn't matter how many years have passed, no matter how we have changed...",
                    "...the tea with candy and friends still warms our hearts.",
                    "Just like in old good times.",
                    "Now the cosiness spirit is back!",
                    "Come join us, sit down and tell us about your adventures.",
                    "We have enough tea and candy for everyone.",
                    "Look, now we can visit your neighbours.".ShowMap("3"),
                    "Let's go and visit your neighbour.".HideMap()))
            }.OpenAfter(12)
        };

        // This loop must run before LinkQuests so that restored completed flags are already true
        // when availability is first computed.
        foreach (var quest in questList)
        {
            // The Contains check keeps this binding idempotent: restoring a saved quest or
            // completing one twice neither duplicates the stored id nor resends the analytics
            // event.
            quest.completed.Bind(v =>
            {
                if (v)
                {
                    if (PersistentStorage.data.CompletedQuests.Contains(quest.id) == false)
                    {
                        PersistentStorage.data.CompletedQuests.Add(quest.id);
                        // Progress is written out on every newly completed quest rather than
                        // batched.
                        PersistentStorage.Save();
                        DevToDev.CustomEventParams customEventParams = new DevToDev.CustomEventParams();
                        customEventParams.AddParam("Id", quest.id);

                        DevToDev.Analytics.CustomEvent("QuestCompleted", customEventParams);
                    }
                }

            });
            // if completed (from save file) complete without animation and effects
            if (PersistentStorage.data.CompletedQuests.Contains(quest.id))
            {
                // Non-interactive completion still runs CompleteAction, so the repair event is
                // sent. ShowCutScene then skips the dialog but still calls its completion callback
                // with false; for quest 13 that means OpenDoor(false).
                quest.CompleteStep(false);
            }
        }

        // build links and init data
        questList.ForEach(q =>
        {
            // LinkQuests needs the whole list, so it runs only after every quest exists. Its
            // closing updateState can fire UnlockedAction for quests that become available here,
            // including while loading.
            q.LinkQuests(questList);
        });
        
        questDataSource = new DataSource<QuestData>(questList);
    }
    
    /// <summary>
    /// Completion callback for quest 13's cutscene. It focuses the camera only in interactive play
    /// and only when a MapObjectsContainer instance exists; the door repair event is sent in both
    /// cases.
    /// </summary>
    private void OpenDoor(bool interactive)
    {
        if(interactive && MapObjectsContainer.Instance) MapObjectsContainer.Instance.FocusOn("Door");
        GlobalEventBus.Send(new RepairMapObjectEvent() {type = MapObjectEnum.Door});
    }

    /// <summary>
    /// Hands requesters the controller's own quest data source.
    /// </summary>
    private QuestsRequest GetQuests()
    {
        return new QuestsRequest() {quests = questDataSource};
    }

    /// <summary>
    /// Shorthand for a cutscene with no prefab and no completion callback.
    /// </summary>
    private void ShowCutScene(bool interactive, params CutSceneStage[] messages)
    {
        ShowCutScene(interactive, null, null, messages);
    }
    
    /// <summary>
    /// When interactive, it waits 3 seconds, then asks the dialog to play the messages and calls
    /// OnComplete with true once the dialog finishes. Otherwise no dialog is shown and OnComplete
    /// is called at once with false, so side effects such as OpenDoor still happen when progress is
    /// restored.
    /// </summary>
    private void ShowCutScene(bool interactive, CutSceneActorScript scenePrefab, Action<bool> OnComplete, params CutSceneStage[] messages)
    {
        var action = new Action(() =>
        {
            GlobalRequest.Request<ShowCutsceneDialogRequest>(new ShowCutsceneDialogRequest()
            {
                messages = messages,
                cutScenePrefab = scenePrefab,
                onComplete = () => OnComplete.SafeInvoke(true)
            });
        });

        if (interactive)
        {
            YieldUtils.DelayedCall(action, 3.0f);
        }
        else
        {
            OnComplete.SafeInvoke(false);
        }
    }

    /// <summary>
    /// Builds the base behaviour every quest here uses: completion sends a RepairMapObjectEvent for
    /// the given type, and unlocking sends NewQuestAvaliableEvent. Cutscenes are appended later by
    /// AfterComplete, so the repair event is raised before the cutscene is scheduled.
    /// </summary>
    private QuestBehaviour RepairMapObject(MapObjectEnum type)
    {
        QuestBehaviour questBehaviour = new QuestBehaviour()
        {
            CompleteAction = (i) => GlobalEventBus.Send(new RepairMapObjectEvent()
            {
                type = type
            }),
            UnlockedAction = (() => GlobalEventBus.Send<NewQuestAvaliableEvent>(new NewQuestAvaliableEvent()))
        };
        return questBehaviour;
    }
    
    public struct HasActiveQuests
    {
        public bool result;
    }
    
    public struct HasCanCompleteTaskRequest
    {
        public bool result;
    }
    
    public struct QuestsRequest
    {
        public DataSource<QuestData> quests;
    }

    public struct QuestCompletedEvent
    {
        public QuestData quest;
    }

    /// <summary>
    /// One quest's fixed data plus its live available and completed flags; both flags start false
    /// and are changed by LinkQuests and CompleteStep.
    /// </summary>
    public class QuestData
    {
        public int id;
        public string text;
        public int price;
        public QuestBehaviour behaviour;
        /// <summary>
        /// Ids of prerequisite quests; when left null, the quest depends on every quest with a
        /// lower id.
        /// </summary>
        public int[] openAfter;

        public readonly BindingProperty<bool> 
            available = new BindingProperty<bool>{Value = false}, 
            completed = new BindingProperty<bool> {Value = false};

        /// <summary>
        /// Order matters: the behaviour runs first, then completed is set, which persists the id
        /// and re-evaluates dependent quests, and QuestCompletedEvent is sent last. Calling it
        /// again reruns the behaviour and the event, though the stored id is not duplicated.
        /// </summary>
        public void CompleteStep(bool interactive = true)
        {
            behaviour.Complete(interactive);
            completed.Value = true;
            GlobalEventBus.Send(new QuestCompletedEvent(){quest = this});
        }

        /// <summary>
        /// Fluent setter used inside the quest list initializer; it replaces any earlier
        /// prerequisites rather than adding to them.
        /// </summary>
        public QuestData OpenAfter(params int[] openAfter)
        {
            this.openAfter = openAfter;
            return this;
        }

        internal void LinkQuests(List<QuestData> list)
        {
            // Without openAfter the lazy Where is re-evaluated on each use. Ids in openAfter that
            // match no quest are ignored, and with no linked quests All returns true, so the quest
            // becomes available at once.
            var linkedQuests = openAfter == null ? 
                list.Where(q => q.id < id) : 
                list.Where(q => openAfter.Any(o => o == q.id)).ToArray();

            // Example: quest 4 depends on 2 and 3. After 2 completes All is still false; when 3
            // completes, its binding reruns this and sets available to true.
            Action updateState = () => { available.Value = linkedQuests.All(q => q.completed.Value); };

            // Registered before the final updateState, so a quest that is available from the start
            // still runs UnlockedAction whenever the binding reports true.
            available.Bind(b =>
            {
                if (b)
                {
                    behaviour.UnlockedAction.Invoke();
                }
            });

            foreach (var linkedQuest in linkedQuests)
            {
                linkedQuest.completed.Bind((b) => updateState());    
            }
            
            updateState();
        }
    }

    /// <summary>
    /// Holds a quest's completion and unlock reactions; CompleteAction is a multicast delegate
    /// whose handlers run in the order they were added.
    /// </summary>
    public class QuestBehaviour
    {
        public Action<bool> CompleteAction;
        public UnityAction UnlockedAction;

        public QuestBehaviour AfterComplete(Action<bool> action)
        {
            // += appends, so the added handler runs after the repair action set by
            // RepairMapObject.
            CompleteAction += action;
            return this;
        }

        public void Complete(bool interactive)
        {
            // CompleteAction must be set before Complete is called, because invoking a null
            // delegate throws.
            CompleteAction.Invoke(interactive);
        }
    }
}
