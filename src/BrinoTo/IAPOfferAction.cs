using System;
using System.Reflection;
using UnityEngine;

/// This class defines an action to perform when a certain product ID is purchased.
/// This action object is referenced by an IAPOffer.
/// This ScriptableObject is abstract, you must create your own IAPOfferAction class and extend one of the subclasses.
public abstract class IAPOfferAction : ScriptableObject
{
    // Returns whether this action allows the offer to be purchased.
    public virtual bool can_purchase()
    {
        return true;
    }
 
    // Initializes the action from its user defined string value.
    public abstract bool initialize(string val);
    
    // Applies the action after a successful purchase.
    public abstract void unlock_from_purchase();
    
    /// <summary>
    /// Number of goods this action grants; entitlement actions always return 0.
    /// </summary>
    public abstract int get_num_consumables();
    
    // Returns the entitlement granted by this action, or string.Empty when there is none.
    public abstract string get_entitlement_description();

    // Called to apply the entitlement again when restoring purchases.
    public abstract bool unlock_from_update();
    
    /// <summary>
    /// Reads the attribute from the concrete class only (inherit: false), so a subclass of a named
    /// action needs its own attribute. Returns string.Empty when the attribute is absent.
    /// </summary>
    public string get_attribute_name()
    {
        Type type = this.GetType();
        object[] attrib_array
            = type.GetCustomAttributes(attributeType: typeof(IAPOfferActionNameAttribute),
                                       inherit: false);
        if (attrib_array.Length != 1)
        {
            return string.Empty;
        }
        
        IAPOfferActionNameAttribute attribute = attrib_array[0] as IAPOfferActionNameAttribute;
        return attribute.OfferName;
    }
}

public abstract class IAPOfferActionConsumable : IAPOfferAction
{
    public sealed override string get_entitlement_description() // string.Empty means no entitlement
    {
        // This class action is only a consumable.
        return string.Empty;
    }
    
    /// <summary>
    /// False means nothing was applied; only entitlements are reapplied on update.
    /// </summary>
    public sealed override bool unlock_from_update()
    {
        // consumables can't be removed during an update
        return false;
    }
}

public abstract class IAPOfferActionEntitlement : IAPOfferAction
{
    /// <summary>
    /// Sealed so that every entitlement blocks its offer once it is owned.
    /// </summary>
    public sealed override bool can_purchase()
    {
        // Only entitlements that are not unlocked yet can be purchased.
        return !is_entitlement_unlocked();
    }
    
    public sealed override int get_num_consumables()
    {
        // Not a consumable
        return 0;
    }
    
    protected abstract bool is_entitlement_unlocked();
}


/// <summary>
/// AllowMultiple defaults to false, so a class carries at most one name.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class IAPOfferActionNameAttribute : System.Attribute
{
    private string m_offer_name = string.Empty;
    
    public IAPOfferActionNameAttribute(string name)
    {
        m_offer_name = name;
    }
    
    public string OfferName
    {
        get
        {
            return m_offer_name;
        }
    }
}
