/*
 * Holds a unit's or the princess's battle lines and picks one for a battle event by chance. Either
 * load method parses comma-separated text into m_WordData, replacing whatever was loaded before.
 * GetWord then finds the first line of the requested type and rolls its probability.
 */
using UnityEngine;
using System;

public class BattleSpeech
{
	public enum TYPE
	{
		NONE = 0,
		ATTACK_HIT,		//	攻撃が当たったとき
		SP_GAUGE_MAX,	//	SPゲージが溜まったとき
		SP_INVOKE,		//	呼び出した(SP技発動)
		DAMAGE,			//	ダメージを食らったとき
		BOSS_ENTER,		//	ボス登場時
		BOSS_DAMAGE,	//	ボスがダメージを食らったとき
		BOSS_SP_SKILL,	//	ボスがSP技発動したとき
		ENEMY_DOWN,		//	雑魚が倒されたとき
		BOSS_DOWN,		//	ボスが倒されたとき
		GARD_HIT,		//	ガードしたとき
		CLAER,			//	クリア時
		BAD_STATE,		//	バッドステータスにかかったとき
		SLEEP,			//	睡眠の時
		GOOD_STATE,		//	グッドステータス
		LEADER_SKILL,	//	リーダースキル発動時
		DOWN,			//	キャラが倒されたとき
		BLESS_GAUGE_MAX,	//	ブレスゲージがたまったとき
		HP75_ALL,		//	キャラHPが75%以下になったとき
		HP50_ALL,		//	キャラHPが50%以下になったとき
		HP25_ALL,		//	キャラHPが25%以下になったとき
		PRI_BOSS_ENTER,	//	ボスにプリンセス攻撃したとき
		START,			//	バトル開始時
		SROLL_STOP,		//	ゲージが途中で止まったとき
		PARTY_CHANGE,	//	パーティチェンジしたとき
		MAX,
	}

    public class WordData
    {
        TYPE m_Type;
        /// <summary>
        /// Chance of speaking, out of 100, checked in GetWord.
        /// </summary>
        float m_Probability;
        string m_Word;
        string m_Voice;

        public TYPE Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public float Probability
        {
            get { return m_Probability; }
            set { m_Probability = value; }
        }

        public string Word
        {
            get { return m_Word; }
            set { m_Word = value; }
        }

        public string Voice
        {
            get { return m_Voice; }
            set { m_Voice = value; }
        }
    }

    WordData[] m_WordData = null;

    public void UnitTextLoad(Unit unit)
    {
        string mszStream = unit.MstUnit.BattleText;
        string[] sbuf,ssbuf;
        int i = 0;

        // Each line holds a type number, probability, voice and text, separated by commas. For
        // example, "3,50,v01,Go@now" gives type 3, 50 percent, voice v01, and text with a line
        // break between the two words.
        ssbuf = mszStream.Split('\n');

        // Sized for one slot per split line; blank lines leave null slots at the end, which
        // GetWord skips.
        m_WordData = new WordData[ssbuf.Length];

        foreach (string ss in ssbuf)
        {
            sbuf = ss.Split(',');

            // Lines whose first field is empty, such as a trailing blank line, are skipped and do
            // not advance i.
            if (string.Empty == sbuf[0])
            {
                continue;
            }

            m_WordData[i] = new WordData();
            m_WordData[i].Type = (TYPE)int.Parse(sbuf[0]);
            // Parsed with the invariant culture so a decimal point reads the same on any locale.
            m_WordData[i].Probability = float.Parse(sbuf[1], System.Globalization.CultureInfo.InvariantCulture);
            m_WordData[i].Voice = sbuf[2];
            // The text field cannot hold commas, since the split ends it at the next one; @ marks
            // a line break. A non-empty line with fewer than four fields throws on indexing.
            sbuf[3] = sbuf[3].Replace("@", "\n");
            m_WordData[i].Word = sbuf[3];

            i++;
        }
    }

    public void PrincessTextLoad()
    {
        string mszStream = BattleData.GetPtincessText();
        string[] sbuf, ssbuf;
        int i = 0;

        ssbuf = mszStream.Split('\n');

        // Same format as UnitTextLoad; the princess text replaces any unit text this instance
        // held.
        m_WordData = new WordData[ssbuf.Length];

        foreach (string ss in ssbuf)
        {
            sbuf = ss.Split(',');

            if (string.Empty == sbuf[0])
            {
                continue;
            }

            m_WordData[i] = new WordData();
            m_WordData[i].Type = (TYPE)int.Parse(sbuf[0]);
            m_WordData[i].Probability = float.Parse(sbuf[1], System.Globalization.CultureInfo.InvariantCulture);
            m_WordData[i].Voice = sbuf[2];
            sbuf[3] = sbuf[3].Replace("@", "\n");
            m_WordData[i].Word = sbuf[3];

            i++;
        }
    }

    public WordData GetWord(TYPE no)
    {
        if (null == m_WordData)
        {
            return null;
        }

        foreach (WordData word in m_WordData)
        {
            // Only the first entry of the requested type is tried.
            if (null != word && no == word.Type)
            {
                // Integer arguments pick the int overload, giving 0 to 99. With Probability 30,
                // rolls 0 to 29 succeed: 30 chances in 100.
                float rand = UnityEngine.Random.Range(0, 100);
                if (rand < word.Probability)
                {
                    return word;
                }
                // A failed roll ends the search, so later entries of the same type are never
                // reached and null is returned.
                break;
            }
        }
        return null;
    }
}
