-- One Lua instance per C# object, keyed by its instance id; DragExtension forwards its events here.
LuaObjMgr = LuaObjMgr or {}
LuaObjMgr.instances = LuaObjMgr.instances or {}

-- Loads the script named by luaFile and keeps an instance of it for id.
function LuaObjMgr.Awake(id, luaFile, gameObject)
    local class = require(luaFile)
    LuaObjMgr.instances[id] = setmetatable({ id = id, gameObject = gameObject }, { __index = class })
end

local function forward(name)
    return function(id, ...)
        local instance = LuaObjMgr.instances[id]
        if instance ~= nil and type(instance[name]) == "function" then
            return instance[name](instance, ...)
        end
    end
end

LuaObjMgr.Start = forward("Start")
LuaObjMgr.OnDrag = forward("OnDrag")
LuaObjMgr.OnSwipe = forward("OnSwipe")
LuaObjMgr.OnFingerDown = forward("OnFingerDown")
LuaObjMgr.OnFingerUp = forward("OnFingerUp")

function LuaObjMgr.OnDestroy(id)
    forward("OnDestroy")(id)
    LuaObjMgr.instances[id] = nil
end
