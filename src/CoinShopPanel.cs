/*
 * \file CoinShopPanel.cs
 * \brief Contains definition of CoinShopPanel class.
 */
using UnityEngine;

/*! \class CoinShopPanel
 *  \brief A row of the coin shop: an article's name, description and price after its rebate, and the button
 *  that buys it (bound by the coin shop).
 */
public class CoinShopPanel : MonoBehaviour
{
	public UIButton m_BtnGoAction;
	public SpriteText m_Tilte;
	public SpriteText m_Description;
	public SpriteText m_PriceText;
	public SpriteText m_DiscountText;
	/*! \brief The price the article is bought at: its price less the rebate, in whole coins. */
	public int m_Price;

	/*! \brief Shows an article. i_Discount is the rebate in force (a fraction). The icon name, i_Extra and i_Type
	 *  (0 power-up, 1 colour pack, 2 level pack) are not shown: the view has one layout and no pictures. */
	public void SetInfos(string i_IconName, string i_Title, string i_Description, int i_Price, float i_Discount, string i_Extra, int i_Type)
	{
		m_Price = (int)(i_Price - (i_Price * i_Discount));
		m_Tilte.Text = i_Title;
		m_Description.Text = i_Description;
		m_PriceText.Text = m_Price.ToString();
		m_DiscountText.Text = i_Discount > 0f ? "-" + Mathf.RoundToInt(i_Discount * 100f) + "%" : string.Empty;
	}

	/*! \brief Shows the article as owned: no price, and its button no longer buys. */
	public void BuyOut()
	{
		m_PriceText.Text = string.Empty;
		m_DiscountText.Text = string.Empty;
		m_BtnGoAction.SetControlState(UIButton.CONTROL_STATE.DISABLED);
	}
}
