/*
 * Keeps a player's career progress as a dictionary of MITETORCareerEvent keyed by event code. The
 * dictionary is loaded from career-events.json on construction and on every Reset. The class also
 * holds a current event and key/value attributes stored in the inherited attributes dictionary.
 * Callers pick an event with SetCurrentEvent, read it through GetCurrentEvent, and report a
 * finished race with SetEventEndStats, which updates that event and writes it back into the
 * dictionary. The completion and unlock checks read only the dictionary and the current event.
 */
using Impossible.Game.UserData;
using Impossible.Debug;
using System;
using System.Collections.Generic;
using Impossible.Engine;
using Json = Impossible.Engine.Json.JsonMapper;

public class MITETORCareer : Career
{
    #region Public Fields

    public string vehicleName;
    public string country;
    public string playerName;
    public int wins;
    public int losses;

    public string currentEventCode;
    public MITETORCareerEvent currentEvent;

    public MITETORCareerDifficulty currentDifficulty;
    public Dictionary<string, MITETORCareerEvent> events;

    #endregion

    #region Fields

    /// <summary>
    /// Set to true at the start of each completion getter, so it carries nothing from one read to
    /// the next.
    /// </summary>
    private bool _completed;

    #endregion

    public MITETORCareer()
    {
        Reset();
    }

    #region Properties

    /// <summary>
    /// True only when every event in the dictionary is completed; an empty dictionary also gives
    /// true.
    /// </summary>
    public bool completed
    {
        get
        {
            _completed = true;
            foreach (MITETORCareerEvent careerEvent in events.Values)
            {
                if (careerEvent.completed == false)
                {
                    return false;
                }
            }
            return _completed;
        }
    }
    /// <summary>
    /// True when no EASY event is still incomplete, so it is also true when there are no EASY
    /// events; the medium and hard getters below apply the same rule to their own difficulty.
    /// </summary>
    public bool completedEasy
    {
        get
        {
            _completed = true;
            foreach (MITETORCareerEvent careerEvent in events.Values)
            {
                if (careerEvent.completed == false && careerEvent.difficulty == MITETORCareerDifficulty.EASY)
                {
                    return false;
                }
            }
            return _completed;
        }
    }
    public bool completedMedium
    {
        get
        {
            _completed = true;
            foreach (MITETORCareerEvent careerEvent in events.Values)
            {
                if (careerEvent.completed == false && careerEvent.difficulty == MITETORCareerDifficulty.MEDIUM)
                {
                    return false;
                }
            }
            return _completed;
        }
    }
    public bool completedHard
    {
        get
        {
            _completed = true;
            foreach (MITETORCareerEvent careerEvent in events.Values)
            {
                if (careerEvent.completed == false && careerEvent.difficulty == MITETORCareerDifficulty.HARD)
                {
                    return false;
                }
            }
            return _completed;
        }
    }

    #endregion

    // Methods
    public override void Reset()
    {
        base.Reset();

        wins = 0;
        losses = 0;
        _completed = false;
        // A new empty dictionary is what makes LoadEvents below read the JSON file again, because
        // it loads only into an empty dictionary.
        events = new Dictionary<string, MITETORCareerEvent>();

        currentEventCode = string.Empty;
        currentEvent = null;
        currentDifficulty = MITETORCareerDifficulty.EASY;

        LoadEvents();
    }

    /// <summary>
    /// A stored code that exists in the dictionary wins; otherwise the object already held is kept,
    /// and if that is null it falls back to "event-easy-1". GetEventByCode returns a new empty
    /// event for unknown codes, so the result is never null, but the fallback does not set
    /// currentEventCode.
    /// </summary>
    public MITETORCareerEvent GetCurrentEvent()
    {
        if ((string.IsNullOrEmpty(currentEventCode) == false) && events.ContainsKey(currentEventCode))
        {
            currentEvent = events[currentEventCode];
        }

        if (currentEvent == null)
        {
            currentEvent = GetEventByCode("event-easy-1");
        }

        return currentEvent;
    }

    /// <summary>
    /// Empty or unknown codes are ignored, leaving the previous event and code in place.
    /// </summary>
    public void SetCurrentEvent(string eventCode)
    {
        Logs.Info("Career::SetCurrentEvent setting event" + eventCode);
        if (string.IsNullOrEmpty(eventCode) == false)
        {
            Logs.Info("Career::SetCurrentEvent not null setting event" + eventCode);
            if (events.ContainsKey(eventCode))
            {
                Logs.Info("Career::SetCurrentEvent contains setting event" + eventCode);
                currentEvent = events[eventCode];
                currentEventCode = eventCode;
            }
        }
    }

    /// <summary>
    /// Returns a fresh MITETORCareerEvent rather than null when the code is missing; that object is
    /// not added to the dictionary.
    /// </summary>
    public MITETORCareerEvent GetEventByCode(string code)
    {
        MITETORCareerEvent result = new MITETORCareerEvent();
        if (events.ContainsKey(code))
        {
            result = events[code];
        }
        return result;
    }

    /// <summary>
    /// Collects matching events in the dictionary's enumeration order, which is the order
    /// GetEventIndexByDifficulty counts in.
    /// </summary>
    public List<MITETORCareerEvent> GetEventsByDifficulty(MITETORCareerDifficulty difficulty)
    {
        List<MITETORCareerEvent> list = new List<MITETORCareerEvent>();
        foreach (MITETORCareerEvent careerEvent in events.Values)
        {
            if (careerEvent.difficulty == difficulty)
            {
                list.Add(careerEvent);
            }
        }
        return list;
    }

    /// <summary>
    /// Gives the position of the current event within its difficulty's list. If the event is not
    /// found, the loop leaves index equal to Count and it is clamped to the last position: with
    /// three EASY events and a MEDIUM current event the result is 2. An empty list yields -1.
    /// </summary>
    public int GetEventIndexByDifficulty(MITETORCareerDifficulty difficulty)
    {
        List<MITETORCareerEvent> eventsByDifficulty = this.GetEventsByDifficulty(difficulty);
        int index = 0;

        // GetCurrentEvent always returns an object, so currentEvent.code can be read in the loop.
        if (currentEvent == null)
            currentEvent = GetCurrentEvent();

        foreach (MITETORCareerEvent careerEvent in eventsByDifficulty)
        {
            if (careerEvent.code == currentEvent.code)
            {
                return index;
            }
            index++;
        }
        if (index >= eventsByDifficulty.Count)
        {
            index = eventsByDifficulty.Count - 1;
        }
        return index;
    }

    /// <summary>
    /// Inserts or replaces the event under its own code, so of two events sharing a code only the
    /// last one is kept.
    /// </summary>
    public void SetEventByCode(MITETORCareerEvent careerEvent)
    {
        if (events.ContainsKey(careerEvent.code))
        {
            events[careerEvent.code] = careerEvent;
            return;
        }
        events.Add(careerEvent.code, careerEvent);
        
    }

    /// <summary>
    /// True only when the event exists, is completed, requires a win and was won; an event that
    /// does not require a win never counts here.
    /// </summary>
    public bool CheckIfEventCompleted(string code)
    {
        bool result = false;
        if (events.ContainsKey(code))
        {
            MITETORCareerEvent careerEvent = events[code];
            if (careerEvent.completed && careerEvent.requiredWin && careerEvent.win)
            {
                result = true;
                
            }
        }
        return result;
    }

    /// <summary>
    /// Demands a score strictly above minimumScore: with minimumScore 10, a playerScore of 10 gives
    /// false and 10.5 gives true. The win is checked only when requiredWin is set.
    /// </summary>
    public bool CheckIfEventCompletedRequired(string code)
    {
        bool result = false;
        if (events.ContainsKey(code))
        {
            MITETORCareerEvent careerEvent = events[code];
            if (careerEvent.completed && careerEvent.playerScore > careerEvent.minimumScore)
            {
                if (careerEvent.requiredWin)
                {
                    if (careerEvent.win)
                    {
                        result = true;
                    }
                }
                else
                {
                    result = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Decides from the current event's stage. Stage 0 is always playable; any later stage needs
    /// some completed event of the given difficulty whose stage is exactly one lower.
    /// </summary>
    public bool CheckIfCanPlayStage(MITETORCareerDifficulty difficulty, MITETORCareerStage currentStage)
    {
        List<MITETORCareerEvent> eventsByDifficulty = this.GetEventsByDifficulty(difficulty);
        MITETORCareerEvent careerEvent = this.GetCurrentEvent();
        if (careerEvent.stage == 0)
        {
            return true;
        }
        foreach (MITETORCareerEvent otherEvent in eventsByDifficulty)
        {
            if (otherEvent.stage == (careerEvent.stage - 1) && otherEvent.completed)
            {
                return true;
            }
        }
        return false;
    }

    public void ClearEvents()
    {
        events.Clear();
    }

    /// <summary>
    /// Adds two fixed EASY events with new random uuids. Dictionary.Add throws ArgumentException if
    /// "event1" or "event2" is already present, so this works only on a dictionary without them.
    /// </summary>
    public void LoadTempEvents()
    {
        MITETORCareerEvent event1 = new MITETORCareerEvent();
        event1.code = "event1";
        event1.completed = false;
        event1.difficulty = MITETORCareerDifficulty.EASY;
        event1.stage = MITETORCareerStage.FINAL;
        event1.environmentName = "Long Beach";
        event1.minimumScore = 10;
        event1.name = "Long Beach 1";
        event1.playerScore = 0.0;
        event1.probability = 0.1;
        event1.sponsor = "";
        event1.uuid = Guid.NewGuid().ToString();
        events.Add(event1.code, event1);
        MITETORCareerEvent event2 = new MITETORCareerEvent();
        event2.code = "event2";
        event2.completed = false;
        event2.difficulty = MITETORCareerDifficulty.EASY;
        event2.stage = MITETORCareerStage.FINAL;
        event2.environmentName = "Long Beach";
        event2.minimumScore = 10;
        event2.name = "Long Beach 2";
        event2.playerScore = 0.0;
        event2.probability = 0.2;
        event2.sponsor = "";
        event2.uuid = Guid.NewGuid().ToString();
        events.Add(event2.code, event2);
    }

    /// <summary>
    /// Loads only while the dictionary is empty and replaces it with the parsed JSON, which must
    /// map event codes to events. If the file yields an empty string, the dictionary stays empty.
    /// </summary>
    public void LoadEvents()
    {
        if (events.Count == 0)
        {
        	string careerFile = "career-events.json";
        	string path = VirtualFile.Resolve(careerFile);
 	    	string eventsString = Files.ReadString(path);
            if (string.IsNullOrEmpty(eventsString) == false)
            {
                events = Json.ToObject<Dictionary<string, MITETORCareerEvent>>(eventsString);
            }
        }
    }

    /// <summary>
    /// Reset the events 
    /// </summary>
    public void ResetEvents()
    {
        // Clearing first is what lets LoadEvents reload; all progress stored in the events is
        // lost.
        ClearEvents();
        LoadEvents();
    }

    /// <summary>
    /// Inserts or replaces the attribute under its code in the attributes dictionary from the base
    /// class.
    /// </summary>
    public void SetAttribute(DataAttribute attribute)
    {
        if (CheckIfAttributeExists(attribute.code))
        {
            attributes[attribute.code] = attribute;
            return;
        }
        attributes.Add(attribute.code, attribute);
    }

    public bool CheckIfAttributeExists(string code)
    {
        if (attributes.ContainsKey(code))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns a new DataAttribute, not null, when the code is absent.
    /// </summary>
    public DataAttribute GetAttribute(string code)
    {
        DataAttribute result = new DataAttribute();

        if (CheckIfAttributeExists(code))
        {
            result = (this.attributes[code]);
        }

        return result;
    }

    /// <summary>
    /// Every career value is stored as a "career" attribute typed "string", whatever the runtime
    /// type of value; the code doubles as the display name.
    /// </summary>
    public void SetCareerValue(string code, object value)
    {
        DataAttribute attribute = new DataAttribute();
        attribute.attributeValue = value;
        attribute.code = code;
        attribute.displayName = code;
        attribute.type = "string";
        attribute.objectType = "career";
        SetAttribute(attribute);
    }

    /// <summary>
    /// Converts whatever object was stored back into a string with Convert.ToString.
    /// </summary>
    public string GetCareerValue(string code)
    {
        return Convert.ToString(GetAttribute(code).attributeValue);
    }
    
    /// <summary>
    /// Requires a non-null currentEvent, so GetCurrentEvent or SetCurrentEvent must run first. A
    /// tie counts as a win: 50 against 50 sets win. win is only ever set to true here, so a later
    /// loss keeps an earlier win. The event becomes completed when it needs no win or has been won,
    /// and tries rises by one per call.
    /// </summary>
    public void SetEventEndStats(int playerScore, int opponentScore, string opponentName)
    {
        currentEvent.opponentName = opponentName;
        currentEvent.opponentScore = opponentScore;
        currentEvent.playerScore = playerScore;
        currentEvent.tries++;

        if (playerScore >= opponentScore)
            currentEvent.win = true;

        if (!currentEvent.requiredWin || currentEvent.win == true)
            currentEvent.completed = true;

        // Writes the updated event back into the dictionary under its code, adding it if that code
        // is not present yet.
        SetEventByCode(currentEvent);
    }
}
