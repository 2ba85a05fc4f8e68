/*
 * Keeps the coin balance in memory and in prefs. Initilize loads it from CPlayerPrefs with
 * Const.DEFAULT_CURRENCY as the default, and SetBalance writes it to both pref stores. Credit and
 * debit pass the amount moved, not the new balance, to OnBalanceChanged.
 */
using System;
using UnityEngine;

public class CurrencyData : IData
{



	private  int m_CurrentBalance;
	public  Action<int> OnBalanceChanged;



	public CurrencyData()
	{


	}


	public void Initilize()
	{
		m_CurrentBalance = CPlayerPrefs.GetInt("coins",Const.DEFAULT_CURRENCY);
        if (UPlayerPrefs.HasKey("new_curreny"))
        {
            int newycurreny= UPlayerPrefs.GetInt("new_curreny");
        }
      

    }



	public int  CurrentBalance
	{
		
		get
		{	
			return m_CurrentBalance;
		}
	}
		




	public void  SetBalance(int value)
	{	
		m_CurrentBalance = value;
		CPlayerPrefs.SetInt("coins",value);
        UPlayerPrefs.SetInt("new_curreny", value);
        CPlayerPrefs.Save();
	}

    public void  CreditBalance(int value)
	{
		SetBalance(m_CurrentBalance + value);
		if(OnBalanceChanged != null)
			OnBalanceChanged(value);
	}

	/// <summary>
	/// Returns false and changes nothing when value exceeds the balance; a successful debit is also
	/// reported to GD.
	/// </summary>
	public bool DebitBalance(int value)
	{
		if(m_CurrentBalance < value)
			return false;
		


		SetBalance(m_CurrentBalance - value);
		if(OnBalanceChanged != null)
			OnBalanceChanged(value);
        GD.OnConsumeCoin(value);

        return true;
	}


}
