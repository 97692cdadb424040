-- Test role script: every call is logged as a line that LuaLog() hands back.
local log = {}
function LuaLog() return log end
function LuaEcho(...) return { ... }, LuaEcho, ... end
function LuaRecorder(name) return function(a, b) log[#log + 1] = name .. " " .. tostring(a) .. " " .. tostring(b) end end
function LuaTables(transition) return { "Localizationcn", "Localizationen" }, LuaRecorder("table") end
function LuaTableList(transition) return { "Localizationcn", "Localizationen" } end

local Role = {}
local function v(p) return string.format("%.2f,%.2f", p.x, p.y) end
function Role:Start() log[#log + 1] = "Start " .. self.id .. " " .. self.gameObject.name end
function Role:OnFingerDown(pos, tag) log[#log + 1] = "Down " .. v(pos) .. " " .. tag end
function Role:OnDrag(delta, tag) log[#log + 1] = "Drag " .. v(delta) .. " " .. tag end
function Role:OnSwipe(move, velocity, tag) log[#log + 1] = "Swipe " .. v(move) .. " " .. velocity .. " " .. tag end
function Role:OnFingerUp(prev, cur, tag) log[#log + 1] = "Up " .. v(prev) .. " " .. v(cur) .. " " .. tag end
function Role:OnDestroy() log[#log + 1] = "Destroy " .. self.id end
return Role
