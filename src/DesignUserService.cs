/*
 * Seeds a user service from a DesignModeUserAttributes asset that is loaded from Resources when
 * the service is built. For each of six item kinds (character, pet, house, death animation, lobby
 * icon and background), it copies the chosen id into both the local and the remote selections. It
 * also marks every listed owned id in that kind's inventory table.
 */
using UnityEngine;
using System.Collections.Generic;
using BMG;

public class DesignUserService : UserService
{
    public DesignUserService( INetworkService networkService, SharedInfoProfile profile, IServiceLogger logger, PlatformConfig platformConfig )
        : base( networkService, profile, logger, platformConfig )
    {
        // The asset must exist under a Resources folder at this path. Load returns null otherwise,
        // and every attribute read below would then throw.
        DesignModeUserAttributes attributes = Resources.Load<DesignModeUserAttributes>( "Design/DesignUserAttributes" );

        // Local and remote selections get the same id, so both start out matching the asset.
        Selections.character = attributes.selectedCharacter;
        RemoteSelections.character = attributes.selectedCharacter;
        CopyOwnedAttributes( UserItemType.Character, attributes.charactersOwned );
        Selections.pet = attributes.selectedPet;
        RemoteSelections.pet = attributes.selectedPet;
        CopyOwnedAttributes( UserItemType.Pet, attributes.petsOwned );
        Selections.house = attributes.selectedHouse;
        RemoteSelections.house = attributes.selectedHouse;
        CopyOwnedAttributes( UserItemType.House, attributes.housesOwned );
        Selections.deathAnimation = attributes.selectedDeathAnimation;
        RemoteSelections.deathAnimation = attributes.selectedDeathAnimation;
        CopyOwnedAttributes( UserItemType.DeathAnimation, attributes.deathAnimationsOwned );
        Selections.lobbyIcon = attributes.selectedLobbyIcon;
        RemoteSelections.lobbyIcon = attributes.selectedLobbyIcon;
        CopyOwnedAttributes( UserItemType.LobbyIcon, attributes.lobbyIconsOwned );
        Selections.background = attributes.selectedBackground;
        RemoteSelections.background = attributes.selectedBackground;
        CopyOwnedAttributes( UserItemType.Background, attributes.backgroundsOwned );
    }

    /// <summary>
    /// Sets the count to 1 for each id in the list, in the inventory table for the given type. Ids
    /// not in the list keep their entries, and a duplicate id just writes the same key again.
    /// </summary>
    protected void CopyOwnedAttributes( UserItemType type, List<int> list )
    {
        Dictionary<int, int> ownership = Inventory[ type ];
        for ( int i = 0; i < list.Count; ++i )
        {
            ownership[ list[ i ] ] = 1;//Does't matter what quantity we use here.  It only matters if is owned or not.
        }
    }
}
