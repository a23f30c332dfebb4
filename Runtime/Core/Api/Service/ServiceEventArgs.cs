/*
 * Carries the service type whose lazy resolution the container refused.
 */
using System;
using Core.Utilities;

namespace Core.Api.Service {
  public class ServiceEventArgs : EventArgs {
    public Type ServiceType { get; private set; }

    public ServiceEventArgs(Type service) {
      ServiceType = service;
    }
  }
}
