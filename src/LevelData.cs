/*
 * Turns a CSV text resource into the static Levels list, with one LevelData per row after the
 * header. Each row's map string is split into node and link records, and the remaining columns
 * give the level type, limit, star thresholds, blob cap and special rule. Properties derive limit
 * flags, localized objective text and a sprite name from the type. Static helpers decide tutorial
 * levels and their ids, and LoadDebugData replaces Levels with the session's single debug level
 * instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelData
{
    /// <summary>
    /// The member order gives each column's zero-based position in a row, so MapString is column 1
    /// and SpecialRule column 8. Reordering the members shifts which column Load reads.
    /// </summary>
    public enum CSV
    {
        LevelIndex,
        MapString,
        LevelType,
        Limit,
        Star1,
        Star2,
        Star3,
        MaxBlobLevel,
        SpecialRule,
    }

    /// <summary>
    /// Load fills this with Enum.Parse, so the LevelType column must hold one of these names
    /// exactly or its numeric value.
    /// </summary>
    public enum LevelType
    {
        Clear,
        ActionLimited,
        TimeLimited,
        TargetToReach,
        ScoreToReach,
        Survival,
        VIP,
        KillCount,
    }

    public enum SpecialRule
    {
        None,
        NoSpawn
    }



    /// <summary>
    /// Node Separator 
    /// </summary>
    public const string NODES_SEPARATOR = "#";
    /// <summary>
    /// A map string is laid out as nodes and links separated by '+', nodes separated by '#', links
    /// by '|', and the fields inside a node or link by ';'.
    /// </summary>
    public const string LINKS_SEPARATOR = "|";
    public const string NODE_AND_LINK_CONTENT_SEPARATOR = ";";
    public const string NODES_AND_LINKS_SEPARATOR = "+";
    public const string NODE_SEPARATOR = ";";

    public int LevelLimit;
    public LevelType LType;
    /// <summary>
    /// These placeholder thresholds apply only until Load replaces them from the Star1, Star2 and
    /// Star3 columns.
    /// </summary>
    public int[] StarsRequirements = new int[] { 100, 1000, 10000 };
    public int BlobsMaxLevel;
    public SpecialRule LevelSpecialRule;
    public List<NodeData> NodesData;
    public List<LinkData> LinksData;



    /// <summary>
    /// Load and LoadDebugData replace this list entirely, so a reference taken before a reload
    /// still points at the old list.
    /// </summary>
    public static List<LevelData> Levels;


    public bool IsActionLimitedLevel
    {
        get
        {
            // ScoreToReach counts as both action-limited and time-limited, so both flags can be
            // true for the same level.
            return this.LType == LevelType.ActionLimited || this.LType == LevelType.ScoreToReach || this.LType == LevelType.TargetToReach || this.LType == LevelType.VIP;
        }
    }

    public bool IsTimeLimitedLevel
    {
        get
        {
            return this.LType == LevelType.ScoreToReach || this.LType == LevelType.TimeLimited;
        }
    }

    public string LevelObjectiveString
    {
        get
        {
            // ScoreToReach and KillCount have no case and keep this Clear text. The other cases
            // pass LevelLimit as the format argument of the localized string.
            string _objectiveString = Localization.Get("Level_Objective_Clear");

            switch(this.LType)
            {
                case LevelType.Clear:
                    _objectiveString = Localization.Get("Level_Objective_Clear");
                    break;
                case LevelType.ActionLimited:
                    _objectiveString = string.Format(Localization.Get("Level_Objective_Action_Limit"), LevelLimit);
                    break;
                case LevelType.TimeLimited:
                    _objectiveString = string.Format(Localization.Get("Level_Objective_Time_Limit"), LevelLimit);
                    break;
                case LevelType.Survival:
                    _objectiveString = string.Format(Localization.Get("Level_Objective_Survival"), LevelLimit);
                    break;
                case LevelType.TargetToReach:
                    _objectiveString = string.Format(Localization.Get("Level_Objective_Target_Limit"), LevelLimit);
                    break;
                case LevelType.VIP:
                    _objectiveString = string.Format(Localization.Get("Level_Objective_VIP_Limit"), LevelLimit);
                    break;
            }

            return _objectiveString;
        }
    }

    public string LevelObjectiveSpriteName
    {
        get
        {
            // Survival, ScoreToReach and KillCount all keep this default of Destroy.
            string _spriteName = "Destroy";

            switch (this.LType)
            {
                case LevelType.Clear:
                    _spriteName = "Destroy";
                    break;
                case LevelType.ActionLimited:
                    _spriteName = "Destroy";
                    break;
                case LevelType.TimeLimited:
                    _spriteName = "Time";
                    break;
                case LevelType.Survival:
                    break;
                case LevelType.TargetToReach:
                    _spriteName = "Target";
                    break;
                case LevelType.VIP:
                    _spriteName = "VIP";
                    break;
            }

            return _spriteName;
        }
    }


    /// <summary>
    /// Only these three indices count as tutorial levels. The Magnet and Bomb ids from
    /// GetTutorialLevelId are not in this list.
    /// </summary>
    static List<int> m_tutorialLeveList = new List<int>() { DesignConstants.FEATURE_UNLOCK_LEVEL_BLOB_TOUCH, DesignConstants.FEATURE_UNLOCK_LEVEL_BLOB_RESPAWN, DesignConstants.FEATURE_UNLOCK_LEVEL_BLOB_UPGRADE1 };

    public static bool IsLevelWithTutorial(int p_levelIndex)
    {
        // While a debug level is set on the session, no level is treated as a tutorial.
        if(SessionData.Current.DebugLevelData != null)
        {
            return false;
        }

        return m_tutorialLeveList.Contains(p_levelIndex);
    }

    public static string GetTutorialLevelId(int p_levelIndex)
    {
        // The case labels need distinct compile-time constants. Any index that matches none of
        // them yields "None".
        switch(p_levelIndex)
        {
            case DesignConstants.FEATURE_UNLOCK_LEVEL_BLOB_TOUCH:
                return "BlobTouch";
            case DesignConstants.FEATURE_UNLOCK_LEVEL_BLOB_RESPAWN:
                return "BlobRespawn";
            case DesignConstants.FEATURE_UNLOCK_LEVEL_BLOB_UPGRADE1:
                return "BlobUpgrade1";
            case DesignConstants.MAGNET_UNLOCK_LEVEL:
                return "Magnet";
            case DesignConstants.BOMB_UNLOCK_LEVEL:
                return "Bomb";
        }

        return "None";
    }




    /// <summary>
    /// Loads the NodeData's and LinkData's for every level from the level data resource
    /// </summary>
    public static void Load()
    {
        // The list is replaced before parsing, so an exception partway through leaves it holding
        // only the rows read so far.
        Levels = new List<LevelData>();
        TextAsset _levelDataCsv = (TextAsset)Resources.Load("Berry Hill - LevelData - Sheet1", typeof(TextAsset));
        // Splitting on both line endings with empty entries removed drops blank lines. Index 0 is
        // the header row, which the loop skips.
        string[] _lines = _levelDataCsv.text.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < _lines.Length; i++)
        {
            // Splitting on every comma means no field can contain one, which is why map strings
            // use other separators.
            string[] _row = _lines[i].Split(new string[] { "," }, StringSplitOptions.None);

            LevelData _levelData = new LevelData();

            //Parse the map string
            string _mapString = _row[(int)CSV.MapString];

            // Index 0 holds the nodes and index 1 the links. A map string without '+' makes the
            // later index 1 access throw.
            string[] _nodesAndLinksStringData = _mapString.Split(new string[] { NODES_AND_LINKS_SEPARATOR }, StringSplitOptions.None);

            //Parse the nodes
            string[] _nodesStringData = _nodesAndLinksStringData[0].Split(new string[] { NODES_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
            _levelData.NodesData = new List<NodeData>();

            for (int j = 0; j < _nodesStringData.Length; j++)
            {
                NodeData _nodeData = new NodeData();

                // Fields are Index;BlobLevel;type;state. For example, "3;2;1;0" gives Index 3,
                // BlobLevel 2, type 1 and state 0, while "3;;1;0" leaves BlobLevel at its default.
                string[] _nodeContentStringData = _nodesStringData[j].Split(new string[] { NODE_AND_LINK_CONTENT_SEPARATOR }, StringSplitOptions.None);

                _nodeData.Index = int.Parse(_nodeContentStringData[0]);
                if (!string.IsNullOrEmpty(_nodeContentStringData[1]))
                {
                    _nodeData.BlobLevel = int.Parse(_nodeContentStringData[1]);
                }
                // Casting an int to an enum does no range check, so an undefined number is stored
                // as is.
                _nodeData.m_type = (NodeData.NODE_TYPE)(int.Parse(_nodeContentStringData[2]));
                _nodeData.m_state = (NodeData.NODE_STATE)(int.Parse(_nodeContentStringData[3]));
                                
                _levelData.NodesData.Add(_nodeData);
            }

            //Parse the links
            string[] _linksStringData = _nodesAndLinksStringData[1].Split(new string[] { LINKS_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
            _levelData.LinksData = new List<LinkData>();

            for (int j = 0; j < _linksStringData.Length; j++)
            {
                LinkData _linkData = new LinkData();

                // Fields are start;end;type;state. For example, "0;3;0;1" sets StartNodeIndex 0,
                // EndNodeIndex 3, type 0 and state 1.
                string[] _linkContentStringData = _linksStringData[j].Split(new string[] { NODE_AND_LINK_CONTENT_SEPARATOR }, StringSplitOptions.None);

                _linkData.StartNodeIndex = int.Parse(_linkContentStringData[0]);
                _linkData.EndNodeIndex = int.Parse(_linkContentStringData[1]);

                _linkData.m_type = (LinkData.LINK_TYPE)(int.Parse(_linkContentStringData[2]));
                _linkData.m_state = (LinkData.LINK_STATE)(int.Parse(_linkContentStringData[3]));

                _levelData.LinksData.Add(_linkData);
            }

            //Parse the level type and limit
            _levelData.LType = (LevelType)Enum.Parse(typeof(LevelType), _row[(int)CSV.LevelType]);
            _levelData.LevelLimit = int.Parse(_row[(int)CSV.Limit]);

            // Three consecutive columns become the thresholds in order, so Star1 is element 0.
            _levelData.StarsRequirements = new int[] { int.Parse(_row[(int)CSV.Star1]), int.Parse(_row[(int)CSV.Star2]), int.Parse(_row[(int)CSV.Star3]) };

            _levelData.BlobsMaxLevel = int.Parse(_row[(int)CSV.MaxBlobLevel]);

            // The SpecialRule column must be None, NoSpawn or a number, and Enum.Parse throws on
            // anything else.
            _levelData.LevelSpecialRule = (SpecialRule)Enum.Parse(typeof(SpecialRule), _row[(int)CSV.SpecialRule]);


            //Add new LevelData to list
            Levels.Add(_levelData);
        }
    }


    /// <summary>
    /// Loads the debug LevelData held by the current session
    /// </summary>
    public static void LoadDebugData()
    {
        //Set list
        Levels = new List<LevelData>();

        //Load LevelData from session singleton
        Levels.Add(SessionData.Current.DebugLevelData);
    }

}
