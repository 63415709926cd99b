/*
 * Runs a three-reel bonus slot machine and decides its prize. Init gives every reel one shared
 * random speed and resets friction. Update then slows each reel every frame and stops it on a
 * symbol boundary, playing a stop sound once per reel. When the last reel stops, CheckResult reads
 * the three symbols and stores a pending result. After ResultSoundDelay seconds, Update either
 * passes a win to the scene manager's ProcessWins or plays the lose sound, then clears the pending
 * result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BonusSlotMachineScript : MonoBehaviour
{
    /// <summary>
    /// Set by CheckResult: BIG for three matching symbols, SMALL for a pair that includes the
    /// middle reel.
    /// </summary>
    public enum LootSize
    {
        SMALL,
        BIG
    }

    /// <summary>
    /// AngleToResult never returns LOSE; only CheckResult assigns it, when no winning pattern is
    /// found.
    /// </summary>
    public enum ResultType
    {
        LOSE,
        BERRY,
        BOMB,
        BEES,
        MAGNET,
        SQUIRREL
    }

    public List<GameObject> Cylinders;
    public float InitialRotationSpeedMin, InitialRotationSpeedMax;
    /// <summary>
    /// One z-axis speed per reel, in degrees per frame, rebuilt by Init; 0 means that reel has
    /// stopped.
    /// </summary>
    public List<float> m_currentSpeed;
    public float Friction;
    public float Min_Speed;
    public float Min_Angle;
    /// <summary>
    /// Width in degrees of one symbol section, used both to map an angle to a symbol and to snap
    /// reels when they stop.
    /// </summary>
    public float Section_Angle;
    public float FrictionMagicNumber;
    public float FrictionUnit;
    public GameObject SceneManager;
    SoundEffectManagerScript m_soundManager;
    AudioSource m_audioSource;
    public AudioClip Stop1Sound;
    public AudioClip Stop2Sound;
    public AudioClip WinSound;
    public AudioClip LoseSound;
    public float ResultSoundDelay;

    /// <summary>
    /// Seconds left before the pending result is paid out or reported as a loss; 0 means nothing is
    /// waiting.
    /// </summary>
    float m_resultSoundDelayTimer;

    /// <summary>
    /// Both stay null while no result is pending; CheckResult sets them and Update consumes and
    /// clears them.
    /// </summary>
    private ResultType? m_resultType;
    private LootSize? m_lootSize;


    /// <summary>
    /// False before the first Init; after that, true until the last reel's speed is exactly 0.
    /// </summary>
    public bool IsSpinning
    {
        get
        {
            if (m_currentSpeed == null || m_currentSpeed.Count <= 0)
                return false;
            return m_currentSpeed[m_currentSpeed.Count - 1] != 0f;
        }
    }


    /// <summary>
    /// Section index = angle / Section_Angle. With Section_Angle 45, 370 wraps to 10, giving index
    /// 0 and BERRY, while 100 gives index 2 and BEES; indices 1, 6 and any others fall through to
    /// SQUIRREL.
    /// </summary>
    private ResultType AngleToResult(float p_angle)
    {
        p_angle %= 360f;
        int l_index = (int)(p_angle / Section_Angle);
        switch (l_index)
        {
            case 2:
                return ResultType.BEES;
            case 0:
            case 5:
                return ResultType.BERRY;
            case 3:
            case 7:
                return ResultType.MAGNET;
            case 4:
                return ResultType.BOMB;
            default:
                return ResultType.SQUIRREL;
        }
    }

	// Use this for initialization
	void Start ()
    {
        // The integer Random.Range gives each reel a whole-degree start offset from 0 to 359.
        for (int i = 0; i < Cylinders.Count; i++)
            Cylinders[i].transform.Rotate(new Vector3(0, 0, UnityEngine.Random.Range(0, 360)));

        m_audioSource = GetComponent<AudioSource>();
        m_soundManager = GetComponent<SoundEffectManagerScript>();
    }

    public void Init()
    {
        m_currentSpeed = new List<float>();
        // Every reel starts equally fast; only the per-reel friction factor in Update makes them
        // stop at different times.
        float l_sharedValue = UnityEngine.Random.Range(InitialRotationSpeedMin, InitialRotationSpeedMax);
        for (int i = 0; i < Cylinders.Count; i++)
            m_currentSpeed.Add(l_sharedValue);

        // Friction restarts at zero and ramps up in Update, so the reels coast for a while before
        // slowing.
        Friction = 0f;

        if (UserData.Current.IsSoundEffectOn)
        {
            m_audioSource.volume = 1f;
            m_audioSource.Play();
        }

        // One flag per reel, so each stop sound plays once per spin; sized for three reels.
        IsStopSoundPlayed = new List<bool> { false, false, false };

        m_resultType = null;
        m_lootSize = null;
        m_resultSoundDelayTimer = 0f;
    }

    List<bool> IsStopSoundPlayed;

	// Update is called once per frame
    void Update()
    {
        if (IsSpinning)
        {
            for (int i = 0; i < Cylinders.Count; i++)
            {
                // The factor FrictionMagicNumber - i shrinks as i grows, so with positive Friction
                // a later reel slows more gently. With a factor of 5, reel 0 loses 5×Friction per
                // frame and reel 2 loses 3×Friction.
                m_currentSpeed[i] -= (FrictionMagicNumber - i) * Friction;
                if (m_currentSpeed[i] < Min_Speed)
                    m_currentSpeed[i] = Min_Speed;

                float l_angle = Cylinders[i].transform.rotation.eulerAngles.z;

                // A reel halts only once it crawls at Min_Speed and its offset angle is within 1°
                // of a section boundary, so it always rests on a symbol.
                if (m_currentSpeed[i] == Min_Speed && Mathf.Abs((l_angle + Min_Angle) % Section_Angle) < 1f)
                {
                    if (!IsStopSoundPlayed[i])
                    {
                        // The spin loop fades as the reels stop: volume 0.6 after reel 0, 0.3
                        // after reel 1, then silence after reel 2.
                        switch (i)
                        {
                            case 0:
                                m_audioSource.volume = 0.6f;
                                break;
                            case 1:
                                m_audioSource.volume = 0.3f;
                                break;
                            case 2:
                                m_audioSource.Stop();
                                break;
                        }

                        if (i == 1)
                            m_soundManager.PlaySound(Stop2Sound);
                        else
                            m_soundManager.PlaySound(Stop1Sound);

                        IsStopSoundPlayed[i] = true;
                    }
                    m_currentSpeed[i] = 0f;
                }

                Cylinders[i].transform.Rotate(new Vector3(0, 0, m_currentSpeed[i]));
            }

            // Friction grows by FrictionUnit each frame until it reaches 0.02 or more.
            if (Friction < 0.02f)
                Friction += FrictionUnit;
            
            // The last reel's stop ends the spin; IsSpinning then turns false, so CheckResult runs
            // only once.
            if (m_currentSpeed[Cylinders.Count - 1] == 0f)
            {
                CheckResult();              
            }
        }

        if (m_resultSoundDelayTimer > 0f)
        {
            m_resultSoundDelayTimer -= Time.deltaTime;

            if (m_resultSoundDelayTimer <= 0f && m_resultType != null)
            {
                // The lose branch also covers a result with no loot size.
                if (m_resultType.Value != ResultType.LOSE && m_lootSize != null)
                {
                    m_soundManager.PlaySound(WinSound, 1f);
                    SceneManager.GetComponent<SlotMachineSceneManagerScript>().ProcessWins(m_resultType.Value, m_lootSize.Value);
                }
                else
                {
                    m_soundManager.PlaySound(LoseSound, 1f);
                    AnalyticManagerScript.SlotMachineLose();
                }

                m_resultType = null;
                m_lootSize = null;
                m_resultSoundDelayTimer = 0f;
            }
        }
	}

    private void CheckResult()
    {
        // Uses the same Min_Angle offset as the stop test in Update, so the symbol read is the one
        // the reel snapped to.
        List<float> l_consolidatedAngle = new List<float>
            {
                { Cylinders[0].transform.rotation.eulerAngles.z + Min_Angle },
                { Cylinders[1].transform.rotation.eulerAngles.z + Min_Angle },
                { Cylinders[2].transform.rotation.eulerAngles.z + Min_Angle }
            };

        List<ResultType> l_result = new List<ResultType>
            {
                { AngleToResult(l_consolidatedAngle[0]) },
                { AngleToResult(l_consolidatedAngle[1]) },
                { AngleToResult(l_consolidatedAngle[2]) }
            };

        if (l_result[0] != ResultType.SQUIRREL && l_result[0] == l_result[1] && l_result[1] == l_result[2])
        {
            m_resultType = l_result[1];
            m_lootSize = LootSize.BIG;
        }
        else if (
            ((l_result[0] == l_result[1]) || (l_result[1] == l_result[2])) &&
                l_result[1] != ResultType.SQUIRREL
            )
        {
            // A pair counts only if it includes the middle reel: BERRY/BERRY/BOMB wins a small
            // BERRY prize, BOMB/BERRY/BOMB loses, and any pair with a SQUIRREL in the middle
            // loses.
            m_resultType = l_result[1];
            m_lootSize = LootSize.SMALL;
        }
        else
        {
            // m_lootSize stays null, which sends Update down the lose path.
            m_resultType = ResultType.LOSE;
        }

        Debug.Log(l_result[0]+"/"+l_result[1]+"/"+l_result[2]);
        m_resultSoundDelayTimer = ResultSoundDelay;
    }
}
