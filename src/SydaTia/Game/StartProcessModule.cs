/*
 * Builds the startup chain by appending four nodes in this order: environment, tables, modules,
 * login, so table loading comes before module init.
 */
using SydaTia.Game;
using UnityEngine;
using Ixberex;
using Log = Ixberex.Log;

namespace SydaTia.Game
{
    public class StartProcessModule :AbstractStartProcess
    {
        protected override void InitExechuteContainer()
        {
            Append(new InitEnvironmentNode());
            Append(new LoadTableNode());
            Append(new InitModuleNode());
            Append(new LoginNode());
        }
    }
}
