/*
 * Holds the server's product list and turns it into lookups and IapItem objects. GetProductById
 * scans linearly for the first id match, and ConvertToDictionary builds a map keyed by id.
 * ConvertToIapItem copies one product's prices, coins and type into a new IapItem together with
 * the store Product.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;


public class IapServerProductList
{
    public IapServerPruduct[] listProduct;

    public IapServerPruduct GetProductById(string productId)
    {
        for (int i = 0; i < listProduct.Length; i++)
        {
            if (listProduct[i].id.Equals(productId))
            {
                return listProduct[i];
            }
        }

        return null;
    }

    public Dictionary<string, IapServerPruduct> ConvertToDictionary()
    {
        var storeDic = new Dictionary<string, IapServerPruduct>();

        for (int i = 0; i < listProduct.Length; i++)
        {
            // A repeated id keeps the first product; checking first avoids the exception
            // Dictionary.Add throws on a duplicate key.
            if (!storeDic.ContainsKey(listProduct[i].id))
            {
                storeDic.Add(listProduct[i].id, listProduct[i]);
            }
        }

        return storeDic;
    }
}

public class IapServerPruduct
{
    public string id;

    /// <summary>
    /// 商品Type类型，区分消耗和非消耗
    /// </summary>
    public string productType;

    /// <summary>
    /// The price converted from euro!
    /// </summary>
    public string productDollarPrice;

    /// <summary>
    /// 获取应该需要花的本地货币！
    /// </summary>
    public string productLocalizedPrice;

    /// <summary>
    /// 产品对应的金币数量
    /// </summary>
    public string productCoins;

    public IapItem ConvertToIapItem(Product product)
    {
        // The localized price goes into productPrice, which GetOriginPrice prefers over the dollar
        // price.
        var iapItem = new IapItem
        {
            productDollarPrice = productDollarPrice,
            productPrice = productLocalizedPrice,
            productCoins = productCoins,
            productId = id,
            productType = productType,
            product = product
        };

        return iapItem;
    }
}
