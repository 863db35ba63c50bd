/*
 * Decides what happens when a player cannot afford a required resource amount. Action reads the
 * template from shared config and the player's holding from the session profile, then works out
 * the shortfall. With no shortfall it reports true at once. Otherwise it hands the shortfall to a
 * premium-conversion dialog if the template allows conversion, or else shows a message dialog.
 */
using System.Collections.Generic;
using System;
using com.torvinex.unityui;
using com.torvinex.orca.config;

public class NotEnoughResourceFailure : RequirementFailure {

    // Construction

    public NotEnoughResourceFailure( Resource resource ) {
        this.resource = resource;
    }

    public NotEnoughResourceFailure( ResourceTemplate type, int amount ) {
        // The amount is the total required, not the shortfall.
        this.resource = new Resource { type = type.id, amount = amount };
    }

    // Accessors

    public override string GetLangPrefix() {
        return "can-not-afford";
    }

    // RequirementFailure override

    public override void Action( Action<bool> callback ) {
        // An unknown type id throws before the callback is ever invoked.
        ResourceTemplate resourceTemplate = Config.Shared.GetResourceTypeDatabaseById( resource.type );
        if ( resourceTemplate == null ) {
            throw new Exception( "Resource template not found " + resource.type );
        }

        UserProfile profile = Session.Instance.Profile;
        int playerAmount = profile.Resources.GetResourceAmount( resource.type );

        // Needing 500 while holding 320 gives 180, the amount offered for conversion or shown in
        // the message; zero or less means the player already has enough.
        int deltaAmount = resource.amount - playerAmount;

        if ( deltaAmount <= 0 ) {
            callback( true );
        } else if ( IsConvertableFromPremium( resourceTemplate ) ) {
            var deltaResource = ResourceUtils.Create( resource.type, deltaAmount );
            ConvertResourceDialog.ShowConvertFromPremium( deltaResource, callback );
        } else {
            string key = "can-not-afford-details";
            string message = Lang.Tran( key, new Dictionary< string, string >() {
                { "res", Lang.Tran( resourceTemplate.name ) },
                { "amount", StringUtils.AddCommasToInt( deltaAmount ) },
            }, "You need [amount] more [res] to do this");

            GenericDialog d = GenericDialog.Show( string.Empty, message );
            // False is reported only once the dialog closes, not when it opens.
            d.Closed += (obj) => {
                callback(false);
            };
        }
    }

    // Implementation

    private static bool IsConvertableFromPremium( ResourceTemplate template ) {
        // A null or empty conversion array means no premium offer is made.
        return template.premiumConversion != null && template.premiumConversion.Length > 0;
    }

    private Resource resource;
}
