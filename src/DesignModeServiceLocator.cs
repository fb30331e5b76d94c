/*
 * Keeps the standard service setup but replaces the application and user services with design-mode
 * versions built on the asset and network services that the base constructor has already created.
 */
using UnityEngine;
using BMG;

public class DesignModeServiceLocator : StandardServiceLocator
{
    public DesignModeServiceLocator( SharedInfoProfile profile, PlatformConfig config ) : base( profile, config )
    {
        applicationService_ = new DesignApplicationService( profile, assetService_, networkService_ );
        userService_ = new DesignUserService( networkService_, profile, new ServiceLogger( "User" ), config );
    }
}
